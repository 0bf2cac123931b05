/*
 * Loads the combos text asset into an XML document once in Awake, then serves random combos from
 * it: GetComboBySize gathers every root child whose size attribute matches, parses each one's
 * first child text as comma-separated integers, picks one at random and wraps it in a Pack. Awake
 * must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ComboRetrieverXML : MonoBehaviour {

    private XmlDocument xmlDocument;
    public TextAsset combos;

	// Use this for initialization
	void Awake () {
        xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while the bundled text is
        // parsed.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(combos.text);
    }

	void Start () 
    {

    }

    public Pack GetComboBySize(float size)
    {
        var allOfSize = GetAllCombosOfSize(size);
        var opotunityGenerator = new System.Random();
        // The upper bound is exclusive, so any match can be chosen; with no match Count is 0, Next
        // returns 0 and the index throws.
        var randomPosition = opotunityGenerator.Next(0, allOfSize.Count);
        var positions = allOfSize[randomPosition].Positions;
        return new Pack(positions);
    }

    private List<ComboXml> GetAllCombosOfSize(float size)
    {
        var root = xmlDocument.DocumentElement;
        var combosXmls = new List<ComboXml>();
        foreach (XmlElement itemEl in root.ChildNodes)
        {
            // This is a text comparison: 4f formats as "4", so it matches size="4", while an
            // attribute written as "4.0" never matches.
            if (itemEl.HasAttribute("size") && itemEl.GetAttribute("size") == size.ToString())
            {
                var posEl = itemEl.FirstChild;
                ComboXml comb = new ComboXml()
                {
                    Id = Convert.ToInt32(itemEl.GetAttribute("id")),
                    Size = Convert.ToInt32(itemEl.GetAttribute("size")),
                    Positions = ConvertToIntPositions(posEl.InnerText)
                };
                combosXmls.Add(comb);
            }
        }
        return combosXmls;
    }
    private int[] ConvertToIntPositions(string value)
    {
        // For "7,8,12" this gives [7, 8, 12]; a non-numeric entry makes Convert.ToInt32 throw a
        // FormatException.
        var positions = value.Split(',');
        var intPositions = new int[positions.Length];
        for(int i = 0; i < positions.Length; i++)
        {
            intPositions[i] = Convert.ToInt32(positions[i]);
        }
        return intPositions;
    }
    private class ComboXml
    {
        public int Id;

        public int Size;

        public int[] Positions;
    }
}
