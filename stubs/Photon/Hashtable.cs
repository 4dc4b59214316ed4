// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's client library): a dictionary whose indexer
// gives null for a missing key, as the code reads room properties that may not be set.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}
