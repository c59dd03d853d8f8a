/*
 * Holds one group of localization strings as an id-to-text dictionary that loads from and saves to
 * the child elements of an XML node. Set adds or replaces an entry, or removes it when the text is
 * null or empty. CollectUniqueCharacters gathers every distinct character the texts use.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;


namespace GarvoMex
{
	internal class LocaGroup
	{
		readonly private string group;
		
		private Dictionary<string, string> entries = new Dictionary<string, string>();
		
		
		public LocaGroup (string group)
		{
			this.group = group;
		}
		

		public void Load (XmlNode xmlNode)
		{
			// Clearing first makes Load replace rather than merge; two child elements with the
			// same name make Dictionary.Add throw.
			entries.Clear ();
			
			foreach (XmlNode node in xmlNode)
			{
				entries.Add (node.Name, node.InnerText);
			}
		}
		
		
		public void Save (XmlDocument xmlDoc, XmlNode xmlNode)
		{
			foreach (KeyValuePair<string, string> kvp in this.entries)
			{
				// Each id becomes an element name, so ids must be valid XML names or CreateElement
				// throws.
				XmlElement locaEle = xmlDoc.CreateElement (kvp.Key);
				locaEle.InnerText = kvp.Value;
				xmlNode.AppendChild (locaEle);
			}
		}
		
		public string this[string key]
		{
			get
			{ 
				string str;
				// A missing id gives null instead of throwing.
				return entries.TryGetValue(key, out str) ? str : null;
			}
		}
		
		
		public void Set (string key, string value) 
		{
			if (value != null && value.Length > 0)
			{
				if (entries.ContainsKey (key))
				{
					entries[key] = value;
				}
				else
				{
					entries.Add(key, value);
				}
			}
			else
			{
				entries.Remove (key);
			}
		}
		
		
		public int NumEntries 
		{
			get { return entries.Keys.Count; }
		}
		
		
		public IList<string> GetIDs ()
		{
			List<string> idList = new List<string>();
			
			foreach (var entry in entries)
			{
				idList.Add(entry.Key);
			}
			
			return idList;
		}
		
		
		public void CollectUniqueCharacters (StringBuilder sb)
		{
			foreach (var entry in entries)
			{
				CollectUniqueCharacters(sb, entry.Value);
			}
		}
		
		
		private void CollectUniqueCharacters (StringBuilder sb, string text)
		{
			for (var i=0; i<text.Length; i++)
			{
				var cc = text[i];
				var isNew = true;
				
				// Scans all characters collected so far; for example, "abca" added to an empty
				// builder gives "abc", and a character already present from another entry is
				// skipped.
				for (var j=0; j<sb.Length; j++)
				{
					if (sb[j] == cc)
					{
						isNew = false;
						break;
					}
				}
				
				if (isNew)
				{
					sb.Append (cc);
				}
			}
		}
	}
}
