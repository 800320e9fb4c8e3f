/*
 * Stores one text per Msg code in an array indexed by the enum's integer value. preset picks the
 * current code, and the parameterless toString returns its text. preset(string) instead writes
 * caller text into the mbUser slot and selects it.
 */
namespace Alravio {
	public class Messages {
		protected Msg actual;
		protected string [] sa = new string [7];

		public Messages ()
		{
			sa[(int)Msg.mbLocked]	= "Page Locked : unlock page on menu <Option - Page Lock>";
			sa[(int)Msg.mbNotInserted] = "Insert blocked : Line to long";
			sa[(int)Msg.mbNotWritable] = "Position not writeable";
			sa[(int)Msg.mbMaxLevel] = "To many roots, maximum of 7 levels allows";
			sa[(int)Msg.mbBadRoot] = "The range can not be larger than the parent root area";
			sa[(int)Msg.mbBadPosition] = "Invalid position";
		}

		public string toString(Msg m)
		{
			return sa[(int) m];
		}

		public string toString()
		{
			return sa[(int)actual];
		}

		public void preset(Msg m)
		{
			actual = m;
		}

		/// <summary>
		/// Each call overwrites the mbUser slot, so only the latest custom text is kept and every
		/// later toString(Msg.mbUser) returns it.
		/// </summary>
		public void preset(string s)
		{
			actual = Msg.mbUser;
			sa[(int)Msg.mbUser] = s;
		}

		public string status()
		{
			return "";
		}
	}

}
