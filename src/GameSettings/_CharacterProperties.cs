using System;

namespace GameSettings
{
    [Serializable]
    public class _CharacterProperties
    {
        /// <summary>
        /// One batter. name is the prefix of its parts in Resources/Characters, e.g. "Boy_body".
        /// </summary>
        [Serializable]
        public class _CharacterData
        {
            public int ID;
            public string name;
            public bool isPremium;
        }

        public _CharacterData[] characters;
    }
}
