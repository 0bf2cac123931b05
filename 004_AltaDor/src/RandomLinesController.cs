/*
 * Spawns decorative line sprites as children of this object: a vertical line every second and a
 * horizontal one every half second. Each line is pushed across the screen by its Rigidbody2D
 * velocity and destroyed three seconds later. Both coroutines loop for as long as this component
 * runs, so the prefabs need a Rigidbody2D, and the vertical one also needs a SpriteRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomLinesController : MonoBehaviour 
{
	private IList<GameObject> _vertical;
	private IList<GameObject> _horizontal;
	public GameObject verticalSprite;
	public GameObject horizontalSprite;
	private System.Random _rand;

	void Start () 
	{
		_vertical = new List<GameObject>();
		_horizontal = new List<GameObject>();
		_rand = new System.Random();
		
		StartCoroutine(MoveLinesVertical());
		StartCoroutine(MoveLinesHorizontal());
	}
	
	private IEnumerator MoveLinesVertical()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			
			GameObject go = null;
			float coordinate = UnityEngine.Random.Range(-1f, 1f);
			// The C# remainder keeps the dividend's sign, so this test is true only for negative
			// coordinates; for example, -0.3 gives -1.5 % 2 = -1.5, which spawns at the bottom and
			// moves up.
			if((coordinate/0.2f)%2 < 0)
			{
				go = (GameObject) Instantiate(verticalSprite, new Vector3(coordinate, -5, 1), Quaternion.identity);
			    go.transform.parent = transform;
				// Parenting keeps the world position, so z is flattened to 0 afterwards.
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);
				go.GetComponent<Rigidbody2D>().velocity = Vector2.up * 10;
			}
			else
			{
				go= (GameObject) Instantiate(verticalSprite, new Vector3(coordinate, 20, 1), Quaternion.identity);
			    go.transform.parent = transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);
				go.GetComponent<Rigidbody2D>().velocity = -Vector2.up * 10;
			}
			// Only vertical lines get this 60% opacity tint.
			go.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0.6f);
			Destroy(go, 3);
		}
	}

	private IEnumerator MoveLinesHorizontal()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			
			GameObject go = null;
			float coordinate = UnityEngine.Random.Range(-2f, 2f);
			// Same sign test: a negative y starts at x -10 moving right, and other values start at
			// x 5 moving left.
			if((coordinate/0.2f)%2 < 0)
			{
				go = (GameObject) Instantiate(horizontalSprite, new Vector3(-10, coordinate, 1), Quaternion.identity);
			    go.transform.parent = transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);
				go.GetComponent<Rigidbody2D>().velocity = Vector2.right * 6f;
			}
			else
			{
				go = (GameObject) Instantiate(horizontalSprite, new Vector3(5, coordinate, 1), Quaternion.identity);
			    go.transform.parent = transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);
				go.GetComponent<Rigidbody2D>().velocity = -Vector2.right * 6f;
			}
			
			Destroy(go, 3);
		}
	}
}
