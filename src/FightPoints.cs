/*
 * Plain data record with integer and string identifiers, plus a list of records of the same type
 * that AddFightPoints appends to without any check or de-duplication.
 */
using System.Collections.Generic;

namespace BrivaTec
{
    public class FightPoints
    {
        public int ID { get; set; }
        public int ORDER { get; set; }
        public int Clock { get; set; }
        public int Point { get; set; }
        public string RoundID { get; set; }
        public string FighterID { get; set; }

        public List<FightPoints> FightPointsList = new List<FightPoints>();

        public void AddFightPoints(FightPoints fp)
        {
            FightPointsList.Add(fp);
        }
    }
}
