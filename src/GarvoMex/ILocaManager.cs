using System.Collections.Generic;

namespace GarvoMex {
    
    /// <summary>
    /// This object holds and manages the localization files for a project.
    /// It can be used in the design phase to dynamically load the
    /// currently edited project's files. This object currently implements a singleton
    /// pattern, which makes much easier to use it inside the editor code.
    /// </summary>
    public abstract class ILocaManager
    {
        #region Public methods and properties

        /// <summary>
        /// Retrieves an instance of the object from the singleton.
        /// </summary>
        /// <returns>An instance of a class that implements the 
        /// ILocaManager interface.</returns>
        public static ILocaManager Instance()
        {
            if (s_instance == null)
                s_instance = new LocaManager();
            return s_instance;
        }

        /// <summary>
        /// Gets a reference to the editor interface that allows
        /// to modify the contents of this manager.
        /// </summary>
        /// <returns>A reference to the editing interface object.</returns>
        public static ILocaEdit GetEditor()
        {
            return s_instance;
        }

        /// <summary>
        /// The current locale string that is used to pick the values
        /// associated with the keys in this object dictionary.
        /// Matches the culture string as in 'en-US'.
        /// </summary>
        public abstract string CurrentLocale
        {
            get;
        }

        /// <summary>
        /// The indexer of the localisation dictionary.
        /// </summary>
        /// <param name="key">The master key to find inside the localised strings dictionary.</param>
        /// <returns>A string which is expected to be shown to the user
        /// if the object has been initialized correctly.</returns>
        public abstract string this[string key]
        {
            get;
        }

        /// <summary>
        /// The number of built loca strings
        /// inside this manager.
        /// </summary>
        public abstract int NumEntries
        {
            get;
        }

        /// <summary>
        /// Loads the speciefied file and populates this container.
        /// </summary>
        /// <param name="filename">The full name of the file.</param>
        /// <returns>True if the operation was successful.</returns>
        public abstract bool Load(string filename);

        /// <summary>
        /// Loads the specified data as a source of 
        /// of localised strings and populate this container.
        /// </summary>
        /// <param name="xmlBytes">The data to use as input.</param>
        /// <returns>True if the operation was successful.</returns>
        public abstract bool LoadFromText(byte[] xmlBytes);

        /// <summary>
        /// Retrieves the list of all the characters which
        /// have been included in all the builds.
        /// </summary>
        /// <returns>A string simply containing a list of characters used
        /// somewhere, without duplicates.</returns>
        public abstract string GetUsedCharacterSet();

        /// <summary>
        /// Retrieves all the keys held by this manager.
        /// </summary>
        /// <returns>A list containing all the keys.</returns>
        public abstract IList<string> GetKeys();

        /// <summary>
        /// Retrieves the keys that are assigned to the specified group.
        /// </summary>
        /// <param name="group">The name of the group.</param>
        /// <returns>A list containing the keys that are assigned to the specified group.</returns>
        public abstract IList<string> GetKeys(string group);

        #endregion

        /// <summary>Refer to the Instance method for details.</summary>
        private static LocaManager s_instance = null;
    }

}
