/*
 * Keeps one locale's strings as named groups of id/value entries, addressed by keys of the form
 * group.id, and reads and writes them as an XML document whose root is a language element with an
 * id attribute. Load and LoadFromText empty the table and refill it through ReadXML; Save and
 * SaveToText build the document through CreateXML, which also recomputes the character set. The
 * character set is state shared by these paths: it comes from a characterset element on load, is
 * rebuilt from the groups on save, and is computed on demand by GetUsedCharacterSet when empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Text;

namespace GarvoMex
{
	internal class LocaManager : ILocaManager, ILocaEdit
	{
		/// <summary>
		/// Splits "menu.start" into group "menu" and id "start"; any parts after the second are
		/// ignored by the lookup and by Set.
		/// </summary>
		private static char[] KeySplitter = new char[] { '.' };
		
		/// <summary>
		/// Read from, and written back to, the id attribute of the language element.
		/// </summary>
		private string currentLocale;
		/// <summary>
		/// Group name to group; each name is also the element name under which CreateXML writes
		/// that group.
		/// </summary>
		private Dictionary<string, LocaGroup> locaGroup = new Dictionary<string,LocaGroup>();
	
		private string usedCharacters;	// string containing all used characters
		
		
		public LocaManager()
		{
		}
		
		
		/////// ILocaManager ///////

		public override bool Load(string filename)
		{
			// recreate table
			locaGroup.Clear();
			// Reset so that a file without a characterset element does not keep the set of the
			// previous table.
			usedCharacters = null;
			
			// load xml file
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, DTDs and entities referenced from the file are not fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(filename);
			
			// False only for a missing or wrongly named root; malformed XML makes XmlDocument.Load
			// throw instead.
			return ReadXML(xmlDoc);
		}
		
		
		public override bool LoadFromText(byte[] xmlBytes)
		{
			// recreate table
			locaGroup.Clear();
			usedCharacters = null;
			
			// load xml
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			using (MemoryStream mem = new MemoryStream(xmlBytes))
			{
				// The reader honours a byte order mark and otherwise decodes the bytes as UTF-8.
				StreamReader reader = new StreamReader(mem);
				string xmlText = reader.ReadToEnd();
				reader.Close();
				
				xmlDoc.LoadXml(xmlText);
			}
			
			return ReadXML(xmlDoc);
		}
		
		
		private bool ReadXML(XmlDocument xmlDoc)
		{
			var xmlRoot = xmlDoc.DocumentElement;
			if (xmlRoot == null) return false;
			
			// Only a root element named language is accepted; anything else leaves the cleared
			// table empty.
			if (xmlRoot.Name.CompareTo("language") != 0) return false;
			
			currentLocale = xmlRoot.Attributes["id"].InnerText;
			
			foreach (var node in xmlRoot.ChildNodes)
			{
				var xmlNode = (XmlNode) node;
				var groupName = xmlNode.Name;
				
				// Comments, whitespace and other non-element children are skipped.
				if (xmlNode.NodeType != XmlNodeType.Element) continue;
				
				// The characterset element is not a group; its text becomes usedCharacters, which
				// GetUsedCharacterSet then returns unchanged.
				if (groupName.CompareTo("characterset") == 0)
				{
					// save list of characters that the font will most likely need for this language
					usedCharacters = xmlNode.InnerText;
				}
				else
				{
					// load loca group
					var group = new LocaGroup(groupName);
					group.Load(xmlNode);
					
					// A second element with an already used group name makes Dictionary.Add throw,
					// keeping the groups read before it.
					locaGroup.Add(xmlNode.Name, group);
				}
			}
			
			// True even when the root has no group elements.
			return true;
		}
		
		
		public string Save(string filename)
		{
			// generate XML document
			XmlDocument xmlDoc = new XmlDocument ();
			// CreateXML recomputes usedCharacters from the current entries, so the returned string
			// matches what was written, not what was loaded.
			CreateXML(xmlDoc);
			
			xmlDoc.Save(filename);
			
			return usedCharacters;
		}

		
		public string SaveToText ()
		{
			// generate XML document
			XmlDocument xmlDoc = new XmlDocument();
			CreateXML(xmlDoc);
			
			StringWriter sw = new StringWriter();
			// The writer keeps its default unindented formatting, and the output starts with the
			// declaration CreateXML inserted.
			XmlTextWriter xmlTextWriter = new XmlTextWriter(sw);
			xmlDoc.WriteTo(xmlTextWriter);

			return sw.ToString();
		}
		
		
		private void CreateXML(XmlDocument xmlDoc)
		{
			// generate XML document
			XmlNode xmlLanguage = xmlDoc.CreateElement("language");
			xmlLanguage.Attributes.Append (xmlDoc.CreateAttribute("id")).InnerText = currentLocale;
			
			foreach (var kvp in  locaGroup)
			{
				var groupName = kvp.Key;
				var group = kvp.Value;
				
				// save group
				XmlNode xmlGroup = xmlDoc.CreateElement (groupName);
				
				// Each group writes its own entries into the element named after it.
				group.Save(xmlDoc, xmlGroup);
				xmlLanguage.AppendChild (xmlGroup);
			}
			
			// collect all used characters
			usedCharacters = CollectUniqueCharacters();

			// save character set for custom font creation
			if ((usedCharacters != null) && (usedCharacters.Length > 0))
			{
				// Written after all groups, and only when at least one character was collected.
				XmlNode xmlCharSet = xmlDoc.CreateElement ("characterset");
				xmlCharSet.InnerText = usedCharacters;
				xmlLanguage.AppendChild (xmlCharSet);
			}

			// add node
			xmlDoc.AppendChild (xmlLanguage);
			
			// append xml declaration
			XmlDeclaration xmlDecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
			xmlDecl.Encoding = "UTF-8";
			xmlDecl.Standalone = null;
			// Inserting before the root requires the root to have been appended first.
			xmlDoc.InsertBefore(xmlDecl, xmlLanguage);
		}
		
		
		public override string GetUsedCharacterSet ()
		{
			// Recomputed only when null or empty, so a set loaded from a file or made by the last
			// save is returned even after later Set calls.
			if (usedCharacters == null || usedCharacters.Length == 0)
				usedCharacters = CollectUniqueCharacters ();
			return usedCharacters;
		}
		
		
		public override string CurrentLocale
		{
			get { return currentLocale; }
		}
		
		
		public override string this[string key]
		{
			// Yields null for a key without a dot or with an unknown group.
			get { return GetLocaString(key); }
		}
		

		public override IList<string> GetKeys ()
		{
			List<string> keyList = new List<string>();
			
			foreach (var entry in locaGroup)
			{
				var idList = entry.Value.GetIDs();
				
				foreach (var id in idList)
				{
					// Full keys in the group.id form the indexer accepts, e.g. group "menu" and id
					// "start" give "menu.start".
					keyList.Add (entry.Key + "." + id);
				}
			}
				
			return keyList;
		}
		

		public override IList<string> GetKeys (string group)
		{
			LocaGroup result = null;
			// An unknown group yields null rather than an empty list.
			if (locaGroup.TryGetValue(group, out result))
			{
				return result.GetIDs();
			}
			
			return null;
		}
		

		private string GetLocaString(string key)
		{
			// "menu.start" gives two parts and is looked up; "menu" gives one part and the method
			// returns null.
			string[] keys = key.Split (KeySplitter);
			
			if (keys != null && keys.Length >= 2)
			{
				// find group
				LocaGroup group;
				if (!locaGroup.TryGetValue(keys[0], out group))
				{
					return null;
				}
				
				if (group != null)
				{
					return group[keys[1]];
				}
			}
			
			return null;
		}
		
		
		/////// ILocaEdit ///////

		
		public bool Set (string key, string value)
		{
			// True when an entry was passed to a group or a group was removed; false when nothing
			// changed.
			bool result = false;
			string[] keys = key.Split(KeySplitter);
			
			// An empty group part, as in "" or ".start", changes nothing.
			if (keys != null && keys[0].Length > 0)
			{
				LocaGroup group = null;
				if (locaGroup.ContainsKey (keys[0]))
				{
					group = locaGroup[keys[0]];
				}
				
				if (group != null)
				{
					// "menu" or "menu." removes the whole group "menu" with all its entries.
					if ((keys.Length == 1) || (keys[1] == null) || (keys[1].Length == 0))
					{
						// (more or less implicite) call to delete group
						locaGroup.Remove (keys[0]);
						result = true;
					}
					else
					{
						// add entry to group
						group.Set (keys[1], value);
						result = true;
					}
				}
				else if ((keys.Length > 1) && (keys[1].Length > 0) && (value != null) && (value.Length > 0))
				{
					// add new group
					group = new LocaGroup (keys[0]);
					group.Set (keys[1], value);
					locaGroup.Add (keys[0], group);
					result = true;
				}
			}
			
			return result;
		}

		
		public void InitNewLocaTable (string locale)
		{
			currentLocale = locale;
			locaGroup.Clear ();
			// Cleared so the next GetUsedCharacterSet rebuilds the set from the new entries.
			usedCharacters = null;
		}
		
		
		public IList<string> GetLocaGroupNames ()
		{
			// Returns a new list; changing it does not touch the table.
			var nameList = new List<string>();
			
			foreach (var kvp in locaGroup)
			{
				nameList.Add (kvp.Key);
			}
			
			return nameList;
		}
		
		
		public IList<string> GetLocaIDs (string groupName)
		{
			// Null for an unknown group, as in GetKeys(group).
			if (locaGroup.ContainsKey (groupName))
			{
				return locaGroup[groupName].GetIDs ();
			}

			return null;
		}
		
		
		public override int NumEntries
		{
			get 
			{ 
				// Sum of the entry counts reported by each group.
				int numEntries = 0;
				
				foreach (var entry in locaGroup)
				{
					numEntries += entry.Value.NumEntries;
				}
			
				return numEntries;
			}
		}
		

		/////// private methods ///////
		

		private string CollectUniqueCharacters()
		{
			var sb = new StringBuilder();
					
			foreach (var group in locaGroup.Values)
			{
				// All groups append into one shared builder.
				group.CollectUniqueCharacters (sb);
			}
			
			// sort
			var result = sb.ToString();
			var charArr = result.ToCharArray();
			// Orders by UTF-16 code, e.g. "cab" becomes "abc"; this method does no other
			// filtering.
			System.Array.Sort (charArr);
			return new string (charArr);
		}
	}
}
