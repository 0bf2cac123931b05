/*
 * Places three combo shapes (primary, secondary, special) at random, without overlap, on a 5x5
 * grid of cells 0 to 24, then saves each shape's cells to player prefs. Shapes come from
 * ComboRetriever, sized by the point values of the selected character's prefab; each shape is a
 * pivot plus offsets. Shared state lives in the scene's Variables object: availableIndex holds
 * free cells and each movement list collects one shape's cells. Start must run before
 * GenerateComboMovements, which fetches the packs and then retries random placement until all
 * three fit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zaltavex.Util;
using System;


public class MovementsGenerator : MonoBehaviour 
{
	public ComboRetrieverXML ComboRetriever;

	Variables _variables;
	CharacterTypeToPrefab _typeToPrefab;
	
	bool _found;
	bool _placed;

	System.Random _rand;

	List<Pack> _packsSorted;
	List<IList<int>> _movementsSorted;

	void Start () 
	{
		_variables = FindObjectOfType<Variables>();
		_typeToPrefab = FindObjectOfType<CharacterTypeToPrefab>();

		// New lists replace any earlier contents in Variables; all 25 cells then start free.
		_variables.availableIndex = new List<int>();
		_variables.movementPrimary = new List<int>();
		_variables.movementSecondary = new List<int>();
		_variables.movementSpecial = new List<int>();
		
		RestartAvailableIndex();
		_rand = new System.Random();
	}

	
	public void GenerateComboMovements()
	{

		GetNewComboPacks();
		RecolocateGridCombos();
	}

	private void GetNewComboPacks()
	{
		// The character type saved under PlayerCharacterType picks the prefab whose point values
		// set each pack's size.
		var characterType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
		Character character = _typeToPrefab.GetCharacterPrefab(characterType).GetComponent<Character>();

		_variables.pointsPrimary = character.pointsPrimary;
		_variables.pointsSecondary = character.pointsSecondary;
		_variables.pointsSpecial = character.pointsSpecial;

		_variables.packPrimary = ComboRetriever.GetComboBySize(_variables.pointsPrimary);
		_variables.packSecondary = ComboRetriever.GetComboBySize(_variables.pointsSecondary);
		_variables.packSpecial = ComboRetriever.GetComboBySize(_variables.pointsSpecial);
	}
	
	private IList<int> AssociateMovementWithPack(Pack pack)
	{
		// Any pack equal to neither primary nor secondary falls through to the special list.
		if(pack.Equals(_variables.packPrimary))
		{
			return _variables.movementPrimary ;
		}
		else if(pack.Equals(_variables.packSecondary))
		{
			return _variables.movementSecondary;
		}
		return _variables.movementSpecial;
	}
		
	/// <summary>
	/// Gets adyacents.
	/// </summary>
	/// <returns>The adyacents.</returns>
	/// <param name="position">Position.</param>
	private IList<int> GetAdyacents(int position)
	{
		IList<int> adyacents = new List<int>();
		
		// Cells are numbered row by row: position 13 is column 3, row 2.
		var normalized = position % 5; //eje X
		var normalizedY = (position - normalized)/5; //eje Y
		
		IList<int[]> adds = new List<int[]>();
		adds.Add(new [] {1, -1});
		adds.Add(new [] {1, 0});
		adds.Add(new [] {1, 1});
		adds.Add(new [] {0, 1});
		adds.Add(new [] {-1, 1});
		adds.Add(new [] {-1, 0});
		adds.Add(new [] {-1, -1});
		adds.Add(new [] {0, -1});
		
		
		// Each entry is the index step for the adds pair at the same place, row step times 5 plus
		// column step, so {1,-1} gives 4. The grid check keeps a step from wrapping into another
		// row: position 4 does not get 5 as a neighbour.
		var positionAdds = new [] {4,5,6,1,-4,-5,-6,-1};
		
		int i = 0; 
		foreach (int[] pair in adds)
		{
			// Arguments go row then column, with pair[0] as the row step and pair[1] as the column
			// step.
			if(IsInsideTheGrid(normalizedY, normalized, pair[0], pair[1])) //si está dentro del Grid
			{
				int adyacent = IsAvailable(position, positionAdds[i]); //si está disponible
				if(adyacent != -1) 
				{
					adyacents.Add(adyacent);
				}
			}
			i++;
		}

		// Example: position 0 with every cell free yields 5, 6 and 1.
		return adyacents;
	}
	
	//provienen de la funciión GetAdyacents
	private bool IsInsideTheGrid(int xPos, int yPos, int xAdd, int yAdd)
	{
		if(xPos+xAdd < 0 || xPos+xAdd > 4 ||
		   yPos+yAdd < 0 || yPos+yAdd > 4)
		{
			return false;
		}
		return true;
	}
	
	//provienen de la funciión GetAdyacents
	private int IsAvailable(int position,int possibility)
	{
		var available = -1;
		// Returns the neighbour cell only while it is still free; otherwise -1.
		if(_variables.availableIndex.Contains(position+possibility)) 
		{
			available = position+possibility;
		}
		return available;
	}
	
	public void UpdatePacks()
	{
		// Rebuilds the packs from the placed cell lists.
		_variables.packPrimary = new Pack(_variables.movementPrimary);
		_variables.packSecondary = new Pack(_variables.movementSecondary);
		_variables.packSpecial = new Pack(_variables.movementSpecial);
	}
	
	public void RestartAvailableIndex()
	{

		_variables.availableIndex.Clear();
		for (int i = 0; i < 25; i++) 
		{
			_variables.availableIndex.Add(i);
		}
	}	
	
	public void RestartIndexAndMovements()
	{
		RestartAvailableIndex();
		_variables.movementPrimary.Clear();
		_variables.movementSecondary.Clear();
		_variables.movementSpecial.Clear();
	}

	public void RecolocateGridCombos()
	{
		var exit = false;
		while (!exit)
		{
			var primaryPlaced = false;
			var secondaryPlaced = false;
			var specialPlaced = false;

			int i;
			
			// Each round draws a random free cell for every pack in order, and earlier placements
			// take cells from later packs. If any pack fails, all cells and lists are reset and a
			// new round begins, so the loop exits only once all three fit together.
			i = _variables.availableIndex[_rand.Next(0,_variables.availableIndex.Count)];
			if(CheckPositionAndOffSets(i,_variables.packPrimary))
			{
				PlacePack(i,_variables.packPrimary,_variables.movementPrimary);
				primaryPlaced = true;

			}

			i = _variables.availableIndex[_rand.Next(0,_variables.availableIndex.Count)];
			if(CheckPositionAndOffSets(i,_variables.packSecondary))
			{
				PlacePack(i,_variables.packSecondary,_variables.movementSecondary);
				secondaryPlaced = true;
			}

			i = _variables.availableIndex[_rand.Next(0,_variables.availableIndex.Count)];
			if(CheckPositionAndOffSets(i,_variables.packSpecial))
			{
				PlacePack(i,_variables.packSpecial,_variables.movementSpecial);
				specialPlaced = true;
			}

			if(primaryPlaced && secondaryPlaced && specialPlaced)
			{
				exit = true;
				StoreMovementsInPlayerPrefs();
			}
			else
			{
				RestartIndexAndMovements();
			}
		}
	}
	
	private bool CheckPositionAndOffSets(int position, Pack pack)
	{
		if(!IsPossiblePosition(position))
		{
			return false;
		}
		
		IList<int> twoAdyacents = GetAdyacents(position);

		// The first offset cell must be a free neighbour of the pivot; each later one must be a
		// free neighbour of the pivot or of any earlier offset cell, as AddNextAdyacents grows the
		// same list. Freedom is judged before this pack is placed. Example: pivot 12, offsets 1
		// and 6: 13 touches 12, then 18 touches 13, so it passes. Offsets needs at least one
		// entry.
		if(!twoAdyacents.Contains(position+pack.Offsets[0])) //si no contiene -> return.
		{
			return false;
		}
		
		for(int t = 0; t < pack.Offsets.Count -1; t++)
		{		
			twoAdyacents = AddNextAdyacents(twoAdyacents, position + pack.Offsets[t]);
			if(!twoAdyacents.Contains(position + pack.Offsets[t + 1])) 
			{
				return false;
			}
		}

		return true;
	}
	
	private IList<int> AddNextAdyacents(IList<int> adyacentsTotal, int position)
	{
		// Adds the free neighbours of position into adyacentsTotal in place, skipping duplicates,
		// and returns that same list.
		IList<int> adyacents = GetAdyacents(position);
		if(adyacents.Count > 0)
		{
			for(int p = 0; p < adyacents.Count;p++)
			{
				if(!adyacentsTotal.Contains(adyacents[p]))
				{
					adyacentsTotal.Add(adyacents[p]);
				}
			}
		}
		return adyacentsTotal;
	}
	
	private bool IsPossiblePosition(int position)
	{
		if(_variables.availableIndex.Contains(position))
		{
			return true;
		}
		return false;
	}	

	private void PlacePack(int position, Pack pack, IList<int> movement)
	{
		// Cells are stored pivot first, then offsets in order: pivot 12 with offsets 1 and 6 gives
		// 12, 13, 18.
		pack.Pivot = position;
		_variables.availableIndex.Remove(position);
		movement.Add(position);
		
		foreach (int offset in pack.Offsets)
		{
			_variables.availableIndex.Remove(position + offset);
			movement.Add(position + offset);
		}
	}

	private void StoreMovementsInPlayerPrefs()
	{
		// Written only after a round in which all three packs were placed.
		PuppyPlayerPrefs.Serialize("p1_movementPrimary",_variables.movementPrimary);
		PuppyPlayerPrefs.Serialize("p1_movementSecondary",_variables.movementSecondary);
		PuppyPlayerPrefs.Serialize("p1_movementSpecial",_variables.movementSpecial);
	}

}
