/*
 * Plain data holder for a mat's database ID, name and sport event ID.
 */
namespace BrivaTec {
	class Mat {
		public string IDDB { get; set; }
		public string Name { get; set; }
		public string SportEventID { get; set; }
	}
}
