/*
 * Models one bout for the scoreboard: its timers, scores, warnings, cautions, challenge flags and
 * result fields, plus lists of its fighters, rounds, referees, ranking-point options and fight
 * points. The Add methods build each item's display text before storing it. An instance can also
 * act as a container, since FightsList holds other Fight objects and RemoveFight works on it by
 * fight number. Fight points carry IDs issued by AddFightPoints, which RemoveFightPoints and
 * UpdateFightPoint then look up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BrivaTec
{
    public class Fight
    {
        /// <summary>
        /// Sentinel defaults: -1 in FightNumber, Winner, Avantage and VictoryID; rounds count from
        /// 1; both challenges start available with none running; MinValue in ExpectedStartTime
        /// makes FightTime show "-".
        /// </summary>
        public Fight()
        {
            FightNumber = -1;
            Winner = -1;
            CurrentRound = 1;
            ExpectedStartTime = DateTime.MinValue;
            Avantage = -1;
            ChallengeRunning = false;
            ChallengeA = true;
            ChallengeB = true;
            LogoFormatExtension = ".svg";
            VictoryID = -1;
        }
     
        public string Versus { get; set; }
        public string IDDB { get; set; }
        public int FightNumber { get; set; }
        public int Mat { get; set; }
        public string MatName { get; set; }
        public string MatIDDB { get; set; }

        public string CompetID { get; set; }
        public string CompetitionName { get; set; }
        public string SportEventWeightCategoryId { get; set; }
        public string AgeGroupName { get; set; }
        public TimeSpan Clock { get; set; }

        public TimeSpan Break { get; set; }
        public bool BreakingTime { get; set; }
        public int BreakDuration { get; set; }

        public TimeSpan Aactivity { get; set; }
        public bool AactivityShow { get; set; }
        public bool AactivityShowed { get; set; }
        public TimeSpan Ainjury { get; set; }
        public bool AinjuryShow { get; set; }

        public TimeSpan Bactivity { get; set; }
        public bool BactivityShow { get; set; }
        public bool BactivityShowed { get; set; }
        public TimeSpan Binjury { get; set; }
        public bool BinjuryShow { get; set; }

        public string Round { get; set; }
        public string Sport { get; set; }
        public DateTime ExpectedStartTime { get; set; }
        public TimeSpan OffSetArena { get; set; }
        
        public string SportId { get; set; }
        public int CurrentRound { get; set; }
        public int Overtime { get; set; }

        public int Ascore { get; set; }
        public int Bscore { get; set; }
        
        public int Awarning { get; set; }
        public int Bwarning { get; set; }
        
        public int Acautions { get; set; }
        public int Bcautions { get; set; }

        public int Avantage { get; set; }
        
        public int Winner { get; set; }

        public int VictoryID { get; set; }
        public string VictoryIDclear { get; set; }
        public string ScoreBoardType { get; set; }
        public string Branding { get; set; }
        public bool IsIndividual { get; set; }
        public bool isTeam { get; set; }
        public bool Need2Refresh { get; set; }
        public bool Warnings { get; set; }
        public bool Cautions { get; set; }
        public bool ActivityTime { get; set; }
        public int ActivityTimeDuration { get; set; }
        public int InjuryTimeDuration { get; set; }
        public bool Started { get; set; }
        public bool ChallengeA { get; set; }
        public bool ChallengeB { get; set; }
        public bool ChallengeRunning { get; set; }
        public bool ChallengeAnimationContinue { get; set; }
        public bool CountDown { get; set; }
        public string LogoFormatExtension { get; set; }
        /// <summary>
        /// Formats ExpectedStartTime as 24-hour time, e.g. 14:05:30.
        /// </summary>
        public string FightTime {
            get
            {
                if (ExpectedStartTime == DateTime.MinValue)
                    return "-";
                else
                    return ExpectedStartTime.ToString("HH:mm:ss");
            }
            set
            {
               
                
            }

        }

        /// <summary>
        /// FullName is set before storing, e.g. team "X" and name "Y" give "(X)  Y" with two
        /// spaces.
        /// </summary>
        public void AddFighters(Fighters f)
        {
            f.FullName = "(" + f.TeamAlternateName + ")  " + f.DisplayName;
            
            FightersList.Add(f);
        }

        /// <summary>
        /// The round is named from its ID, so ID 2 becomes "Round 2"; duplicate IDs are not
        /// checked.
        /// </summary>
        public void AddRounds(Rounds r) {
            r.FullName = "Round " + r.ID;
            RoundsList.Add(r);
        }

        public void AddReferee(Referees r)
        {
            RefereesList.Add(r);
        }

        /// <summary>
        /// DisplayName is winner-loser then both names, so Winner 3, Loser 1, AlternateName "P" and
        /// Name "Q" give "3-1 P   Q".
        /// </summary>
        public void AddRankingPoints(RankingPoints r)
        {
            r.DisplayName = r.Winner + "-" + r.Loser + " " + r.AlternateName + "   " + r.Name;
            RankingPointsList.Add(r);
        }
        /// <summary>
        /// Takes over fp's list object itself, not a copy of its items, so later changes through
        /// either reference show in both.
        /// </summary>
        public void MoveFightPoints(FightPoints fp)
        {
            FightPointsList = fp.FightPointsList;
        }
        /// <summary>
        /// IDs of zero or below are ignored; otherwise every point with that ID is removed, or none
        /// if it is absent.
        /// </summary>
        public void RemoveFightPoints(int ID)
        {

            if (ID > 0)
                FightPointsList.RemoveAll(p => p.ID == ID);
        }
        public void AddFightPoints(FightPoints f)
        {
            // The new ID is one more than the highest in the list, so it stays unique after a
            // removal.
            f.ID = FightPointsList.Count == 0 ? 1 : FightPointsList.Max(p => p.ID) + 1;
            // ORDER starts equal to the new ID; e.g. with IDs 1, 2 and 5 present, both become 6.
            f.ORDER = f.ID;
            FightPointsList.Add(f);
        }

        /// <summary>
        /// Replaces the point with the same ID in place; if none matches, FindIndex gives -1 and
        /// the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateFightPoint(FightPoints fp)
        {
            FightPointsList[FightPointsList.FindIndex(f => f.ID == fp.ID)] = fp;
        }

        public void AddFight(Fight fight)
        {
            FightsList.Add(fight);
        }

        /// <summary>
        /// Returns the fight number of the entry after the removed one, or -1. With numbers 10, 11,
        /// 12: removing 11 returns 12; removing 12 reads past the end, the exception is logged and
        /// -1 is kept. An absent number gives index -1 + 1 = 0, so 10 is returned and nothing is
        /// removed.
        /// </summary>
        public int RemoveFight(int fightNumber)
        {
            int id=-1;
            if (fightNumber > 0)
            {
                try {
                     id = FightsList[FightsList.FindIndex(f => f.FightNumber == fightNumber) +1].FightNumber;
                }
                catch(Exception Ex)
                {
                    Debug.WriteLine(Ex.Message);
                }
                // Removal comes after the lookup, which needs the entry still in place to find its
                // successor.
                FightsList.RemoveAll(p => p.FightNumber == fightNumber);
            
            }
                return id;
        }

        /// <summary>
        /// All lists start empty, so the Add methods need no null check; being public fields, they
        /// can be replaced, as MoveFightPoints does.
        /// </summary>
        public List<Fighters> FightersList = new List<Fighters>();
        public List<Rounds> RoundsList = new List<Rounds>();
        public List<Referees> RefereesList = new List<Referees>();
        public List<RankingPoints> RankingPointsList = new List<RankingPoints>();
        public List<FightPoints> FightPointsList = new List<FightPoints>();
        public List<Fight> FightsList = new List<Fight>();


    }
}
