/*
 * xUnit tests that pin down how Fight behaves both as one bout and as a queue of bouts held in its
 * FightsList. They cover removing a bout and getting the number of the next one, and numbering,
 * removing and replacing scored points by ID. They also check the label strings built by Fighters,
 * Rounds and RankingPoints, and a Newtonsoft JSON round trip of a whole queue. The Bouts and
 * Numbers helpers build a queue from bout numbers and read it back in list order, so the
 * assertions check order as well as content.
 */
using System;
using System.Linq;
using BrivaTec;
using Newtonsoft.Json;
using Xunit;

namespace BrivaTec.Tests
{
    public class FightTests
    {
        /// <summary>
        /// Builds a container Fight with one child per number, added in argument order; only
        /// FightNumber is set on each child.
        /// </summary>
        private static Fight Bouts(params int[] numbers)
        {
            var fights = new Fight();
            foreach (int n in numbers)
                fights.AddFight(new Fight { FightNumber = n });
            return fights;
        }

        private static int[] Numbers(Fight fights)
        {
            return fights.FightsList.Select(f => f.FightNumber).ToArray();
        }

        [Fact]
        public void RemoveFight_GivesTheNextBoutAndRemovesTheClosedOne()
        {
            // With bouts 3, 7 and 9, removing 7 is expected to give 9, the bout that followed it,
            // and to leave the other two in their order.
            var fights = Bouts(3, 7, 9);

            Assert.Equal(9, fights.RemoveFight(7));
            Assert.Equal(new[] { 3, 9 }, Numbers(fights));
        }

        [Fact]
        public void RemoveFight_OfTheLastBoutGivesNoNextBout()
        {
            var fights = Bouts(3, 7);

            // Removing the last bout gives -1, the value the tests use for "no next bout".
            Assert.Equal(-1, fights.RemoveFight(7));
            Assert.Equal(new[] { 3 }, Numbers(fights));
        }

        [Fact]
        public void RemoveFight_OfAnUnknownNumberGivesTheFirstBoutAndRemovesNothing()
        {
            var fights = Bouts(3, 7);

            // A number no bout has, 5 here, gives the first bout's number, 3, and leaves the list
            // as it was.
            Assert.Equal(3, fights.RemoveFight(5));
            Assert.Equal(new[] { 3, 7 }, Numbers(fights));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(-1)]
        public void RemoveFight_OfANumberNotAboveZeroDoesNothing(int number)
        {
            // The queue holds bouts numbered -1 and 0, so removing by such a number would show if
            // it were matched; the expected -1 and unchanged list show it is not.
            var fights = Bouts(-1, 0, 4);

            Assert.Equal(-1, fights.RemoveFight(number));
            Assert.Equal(new[] { -1, 0, 4 }, Numbers(fights));
        }

        [Fact]
        public void AddFightPoints_NumbersPointsInArrivalOrder()
        {
            var fight = new Fight();
            fight.AddFightPoints(new FightPoints { Point = 2 });
            fight.AddFightPoints(new FightPoints { Point = 4 });

            // Both ID and ORDER are expected to start at 1 and count up with each added point,
            // whatever the Point value.
            Assert.Equal(new[] { 1, 2 }, fight.FightPointsList.Select(p => p.ID));
            Assert.Equal(new[] { 1, 2 }, fight.FightPointsList.Select(p => p.ORDER));
        }

        [Fact]
        public void AddFightPoints_AfterADeleteGivesAnIdNoPointHas()
        {
            var fight = new Fight();
            fight.AddFightPoints(new FightPoints { Point = 1 });
            fight.AddFightPoints(new FightPoints { Point = 2 });
            fight.AddFightPoints(new FightPoints { Point = 4 });
            // After ID 1 is deleted, IDs 2 and 3 remain; counting the points left would give 3,
            // which is already taken, so the new point is expected to get 4.
            fight.RemoveFightPoints(1);

            fight.AddFightPoints(new FightPoints { Point = 5 });

            Assert.Equal(new[] { 2, 3, 4 }, fight.FightPointsList.Select(p => p.ID));
            // Removal goes by ID: removing the third point by position would have taken the point
            // worth 5, but the point worth 4 goes.
            fight.RemoveFightPoints(3);
            Assert.Equal(new[] { 2, 5 }, fight.FightPointsList.Select(p => p.Point));
        }

        [Fact]
        public void RemoveFightPoints_RemovesThePointWithThatIdAndIgnoresIdsNotAboveZero()
        {
            var fight = new Fight();
            fight.AddFightPoints(new FightPoints { Point = 1 });
            fight.AddFightPoints(new FightPoints { Point = 2 });

            // ID 0 removes nothing, and ID 1 then removes the point worth 1.
            fight.RemoveFightPoints(0);
            Assert.Equal(2, fight.FightPointsList.Count);

            fight.RemoveFightPoints(1);
            Assert.Equal(new[] { 2 }, fight.FightPointsList.Select(p => p.Point));
        }

        [Fact]
        public void UpdateFightPoint_ReplacesThePointWithThatIdAndThrowsForAnUnknownId()
        {
            var fight = new Fight();
            fight.AddFightPoints(new FightPoints { Point = 1 });
            fight.AddFightPoints(new FightPoints { Point = 2 });

            // The point with ID 2 has its Point and Clock replaced and keeps its place at index 1.
            fight.UpdateFightPoint(new FightPoints { ID = 2, Point = 5, Clock = 61 });
            Assert.Equal(new[] { 1, 5 }, fight.FightPointsList.Select(p => p.Point));
            Assert.Equal(61, fight.FightPointsList[1].Clock);

            // An ID that no point holds is expected to throw rather than be ignored.
            Assert.Throws<ArgumentOutOfRangeException>(() => fight.UpdateFightPoint(new FightPoints { ID = 9 }));
        }

        [Fact]
        public void Labels_AreBuiltFromTeamRoundAndVictoryValues()
        {
            var fight = new Fight();
            fight.AddFighters(new Fighters { TeamAlternateName = "SUI", DisplayName = "MEIER" });
            fight.AddRounds(new Rounds { ID = 2 });
            fight.AddRankingPoints(new RankingPoints { Winner = 4, Loser = 1, AlternateName = "VSU1", Name = "VICTORY BY TECHNICAL SUPERIORITY" });
            var list = new RankingPoints();
            list.AddRankingPoints(new RankingPoints { Winner = 3, Loser = 0, AlternateName = "VPO", Name = "VICTORY BY POINTS", DisplayName = "old" });

            // Expected formats: a fighter is "(team)" then two spaces then the name, a round is
            // "Round " plus its ID, and a ranking entry is "winner-loser", its short name, three
            // spaces and its full name.
            Assert.Equal("(SUI)  MEIER", fight.FightersList[0].FullName);
            Assert.Equal("Round 2", fight.RoundsList[0].FullName);
            Assert.Equal("4-1 VSU1   VICTORY BY TECHNICAL SUPERIORITY", fight.RankingPointsList[0].DisplayName);
            // The DisplayName passed in as "old" does not come back; the label is built from the
            // other values.
            Assert.Equal("3-0 VPO   VICTORY BY POINTS", list.RankingPointList[0].DisplayName);
        }

        [Fact]
        public void Json_RoundTripKeepsTheBoutAndItsLists()
        {
            var bout = new Fight { IDDB = "f-1", FightNumber = 12, Ascore = 4, Winner = 2, VictoryID = 5, VictoryIDclear = "VPO", Clock = TimeSpan.FromSeconds(95.5), ExpectedStartTime = new DateTime(2026, 12, 13, 10, 30, 0) };
            bout.AddFighters(new Fighters { ID = 1, IDDB = "a", TeamAlternateName = "SUI", DisplayName = "MEIER", Color = "#FF0000" });
            bout.AddFighters(new Fighters { ID = 2, IDDB = "b", TeamAlternateName = "USA", DisplayName = "SMITH", Color = "#0000FF" });
            bout.AddRounds(new Rounds { ID = 1, IDDB = "r1", Duration = 180 });
            bout.AddReferee(new Referees { Number = 3, Name = "REF", Role = "referee" });
            bout.AddRankingPoints(new RankingPoints { ID = 5, Winner = 3, Loser = 0, AlternateName = "VPO", Name = "VICTORY BY POINTS" });
            bout.AddFightPoints(new FightPoints { FighterID = "a", Point = 4, Clock = 95, RoundID = "r1" });
            var queue = new Fight();
            queue.AddFight(bout);

            // Serializing the queue rather than the bout sends the nested FightsList and every
            // list inside the bout through deserialization.
            var copy = JsonConvert.DeserializeObject<Fight>(JsonConvert.SerializeObject(queue)).FightsList.Single();

            // Comparing the two JSON strings checks every serialized member at once, including the
            // fractional 95.5-second TimeSpan.
            Assert.Equal(JsonConvert.SerializeObject(bout), JsonConvert.SerializeObject(copy));
            Assert.Equal(new[] { "(SUI)  MEIER", "(USA)  SMITH" }, copy.FightersList.Select(f => f.FullName));
            Assert.Equal("r1", copy.FightPointsList.Single().RoundID);
            // FightTime is expected to give the time of day of ExpectedStartTime, 10:30:00 here.
            Assert.Equal("10:30:00", copy.FightTime);
        }
    }
}
