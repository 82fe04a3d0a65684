/*
 * Holds a fighter's identifiers, names, team code and link, color strings and a base64 flag, plus
 * a list of Fighters that AddFighter appends to. EndOfMatch parses Color and TextColor with
 * BrushConverter.
 */
using System.Collections.Generic;

namespace BrivaTec
{
    public class Fighters
    {
        public int ID { get; set; }
        public string IDDB { get; set; }
        public string DisplayName { get; set; }
        public string FullName { get; set; }
        public string TeamAlternateName { get; set; }
        public string TeamUrl { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public string FlagBase64 { get; set; }

        public List<Fighters> FightersList = new List<Fighters>();

        public void AddFighter(Fighters ft)
        {
            FightersList.Add(ft);
        }
    }
}
