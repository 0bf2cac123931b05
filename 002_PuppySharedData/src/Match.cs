/*
 * Gathers one match between two players: per-player totals for damage, gems and combos, plus
 * ordered lists of attack, defense and message actions. The constructor creates the three action
 * lists empty. ToString walks those lists to build one report that nests each player's and each
 * action's own summary.
 */
using System;
using System.Collections.Generic;

namespace PuppySharedData
{
    public class Match
    {
		
		public int Id 	{get;set;}
		public PuppyUser Player1 	{get;set;}
		public PuppyUser Player2 	{get;set;}
		public PuppyUser CurrentPlayer 	{get;set;}
		public float TotalTime 	{ get; set; }
		public int TotalTurns {get;set;}
		public float TotalDamageTakenByPlayer1 {get;set;}
		public float TotalDamageTakenByPlayer2 {get;set;}
		public float TotalDamageMadeByPLayer1 {get;set;}
		public float TotalDamageMadeByPLayer2 {get;set;}
		public IList<Object> GemsUsedByPlayer1 {get;set;}
		public IList<Object> GemsUsedByPlayer2 {get;set;}
		public int CombosScoredByPlayer1 {get;set;}
		public int CombosScoredByPlayer2 {get;set;}

        public IList<Action> Actions { get; set; }
        public IList<DefenseAction> DefenseActions { get; set; }
        public IList<MessageAction> MessageActions { get; set; }

        /// <summary>
        /// The lists start empty so callers can add actions at once and ToString can loop over
        /// them. Assigning null to any of them makes ToString throw.
        /// </summary>
        public Match()
        {
            Actions = new List<Action>();
            DefenseActions = new List<DefenseAction>();
            MessageActions = new List<MessageAction>();
        }

        public override String ToString()
        {
            // Players print through PuppyUser.ToString. The gem lists are not set by the
            // constructor, so unless a caller assigns them they are null and print as empty text.
            String toString =  String.Format("Id: {0}\n, Player1: {1}\n, Player2: {2}\n, CurrentPlayer: {3}\n, TotalTime: {4}\n, TotalTurns: {5}\n, TotalDamageTakenByPlayer1: {6}\n, TotalDamageTakenByPlayer2: {7}\n, TotalDamageMadeByPLayer1: {8}\n, TotalDamageMadeByPLayer2: {9}\n, GemsUsedByPlayer1: {10}\n, GemsUsedByPlayer2: {11}\n, CombosScoredByPlayer2: {12}\n, CombosScoredByPlayer1: {13}\n, ", 
                this.Id, this.Player1, this.Player2, this.CurrentPlayer, this.TotalTime, this.TotalTurns, this.TotalDamageTakenByPlayer1, this.TotalDamageTakenByPlayer2, this.TotalDamageMadeByPLayer1, this.TotalDamageMadeByPLayer2, this.GemsUsedByPlayer1, this.GemsUsedByPlayer2, this.CombosScoredByPlayer2, this.CombosScoredByPlayer1);

            // Sections follow a fixed order: actions, then defenses, then messages, each in list
            // order. Action summaries have no leading newline, so consecutive ones run on one
            // line.
            toString += "Actions: \n";
            foreach (Action action in Actions)
            {
                toString += action.ToString();
            }

            toString += "Defense Actions \n";
            foreach (DefenseAction action in DefenseActions)
            {
                toString += action.ToString();
            }

            toString += "MessageActions \n";
            foreach (MessageAction action in MessageActions)
            {
                toString += action.ToString();
            }

            return toString;
        }
    }
}
