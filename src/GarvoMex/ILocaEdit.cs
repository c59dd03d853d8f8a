using System.Collections.Generic;

namespace GarvoMex {

    /// <summary>
    /// The editing interface of the localization manager, as returned by ILocaManager.GetEditor().
    /// </summary>
    public interface ILocaEdit
    {
        /// <summary>
        /// Sets the value of a key ('group.id'); a key without id deletes the group.
        /// </summary>
        bool Set(string key, string value);

        /// <summary>
        /// Starts an empty table for the given locale.
        /// </summary>
        void InitNewLocaTable(string locale);

        IList<string> GetLocaGroupNames();

        IList<string> GetLocaIDs(string groupName);

        /// <summary>
        /// Writes the table to an XML file and returns the characters it uses.
        /// </summary>
        string Save(string filename);

        string SaveToText();
    }

}
