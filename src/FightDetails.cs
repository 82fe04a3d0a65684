/*
 * Defines three record types, each carrying its item data plus a public list of its own type and
 * an Add method that appends an item to that list. Each instance therefore owns a separate list,
 * and an added item's own list stays empty. RankingPoints also fills in the item's DisplayName on
 * the way in, so DisplayName holds the composed label only after the item passes through
 * AddRankingPoints.
 */
using System;
using System.Collections.Generic;



namespace BrivaTec
    {
    public class RankingPoints
        {
        public int ID { get; set; }
        public string Name { get; set; }
        public string AlternateName { get; set; }
        public string DisplayName { get; set; }
        public int Winner { get; set; }
        public int Loser { get; set; }
        public string Sport { get; set; }
        public int SportID { get; set; }
        public int SuperiorityDifference { get; set; }


        public List<RankingPoints> RankingPointList = new List<RankingPoints>();

        public void AddRankingPoints(RankingPoints rp)
            {
            // Concat turns the ints into text and treats null strings as empty, so Winner 5, Loser
            // 0, AlternateName "VT" and Name "VICTORY BY FALL" give "5-0 VT   VICTORY BY FALL",
            // with three spaces before the name.
            rp.DisplayName = String.Concat( rp.Winner , "-" , rp.Loser , " " , rp.AlternateName , "   ", rp.Name);
            RankingPointList.Add(rp);
            }
        }

    public class Referees
    {
        public int Number { get; set; }
        public string IDDB { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }

        public List<Referees> RefereesList = new List<Referees>();
        public void AddReferees(Referees rf)
        {
            RefereesList.Add(rf);
        }
    }

    public class Rounds
    {
        public Rounds() { }
        public int ID { get; set; }
        public string IDDB { get; set; }
        public string FullName { get; set; }
        public int Duration { get; set; }
        public List<Rounds> RoundsList = new List<Rounds>();
        public void AddRound(Rounds rd)
        {
            RoundsList.Add(rd);
        }
    }

    }
