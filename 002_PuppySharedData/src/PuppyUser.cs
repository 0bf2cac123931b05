/*
 * Describes a player profile: identity and linked account ids, unlocked and selected characters,
 * rating, level, gems and a table of named counters. The constructor fills every text field with
 * an empty string and every collection with an empty instance. A new profile therefore has no null
 * members and can be printed at once.
 */
using System;
using System.Collections.Generic;

namespace PuppySharedData
{
    /// <summary>
    /// Data of a player.
    /// </summary>
    public class PuppyUser
    {
        public int Id { get; set;}
        public String Username { get; set;}
        public String Email { get;set;}
        public String Country {get;set;}
        public String Facebook {get;set;}
        public String Twitter { get; set;}
        public String DeviceId { get; set; }
        public String GoogleId {get;set;}
        public String GamecenterId { get; set; }
        public IList<int> CharactersUnlocked { get; set; }
        public String CharacterSelected { get; set; }
        public int Elo {get;set;}
        public int Level { get; set; }
        public IList<Object> Gems { get;set;}
        public IDictionary <string,int> Stadistics { get; set; }

        /// <summary>
        /// Id is left at its default of zero, while Elo and Level are set to zero explicitly.
        /// </summary>
        public PuppyUser()
        {
            Username = "";
            Email = "";
            Country = "";
            Facebook = "";
            Twitter = "";
            DeviceId = "";
            GoogleId = "";
            GamecenterId = "";
            CharactersUnlocked = new List<int>();
            CharacterSelected = "";
            Elo = 0;
            Level = 0;
            Gems = new List<Object>();
            InitializeStadistics();

        }

        /// <summary>
        /// Builds a fresh table holding nine fixed keys, each starting at zero, and replaces any
        /// earlier table. Add throws on a repeated key, so every key listed here must stay
        /// distinct.
        /// </summary>
        private void InitializeStadistics()
        {
            Stadistics = new Dictionary<String, int>();
            Stadistics.Add("MWon",0);
            Stadistics.Add("MLost",0);
            Stadistics.Add("MDay",0);
            Stadistics.Add("MTot",0);
            Stadistics.Add("TPlay",0);
            Stadistics.Add("TScrn",0);
            Stadistics.Add("NScore",0);
            Stadistics.Add("NFls",0);
            Stadistics.Add("Mon",0);
        }

        /// <summary>
        /// With the default collections, the lists and the counter table print only their type
        /// name, not their contents, because neither List nor Dictionary overrides ToString.
        /// Twitter is printed before Facebook.
        /// </summary>
        public override String ToString()
        {
            return String.Format("Id: {0}, Username: {1}, Email: {2}, Country: {3}, Twitter: {4}, Facebook: {5}, DeviceId: {6}, GoogleId: {7}, GamecenterId: {8}, CharactersUnlocked: {9}, CharacterSelected: {10}, Elo: {11}, Level: {12}, Gems: {13}, Stadistics: {14}", 
                this.Id, this.Username, this.Email, this.Country, this.Twitter, this.Facebook, this.DeviceId, this.GoogleId, this.GamecenterId, this.CharactersUnlocked, this.CharacterSelected, this.Elo, this.Level, this.Gems, this.Stadistics);
        }
    }
}
