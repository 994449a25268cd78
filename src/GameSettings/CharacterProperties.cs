/*
 * Looks up batter data in the settings from _GameSettings.Data, reading the characters array from
 * that data on every access.
 */
using System.Linq;

namespace GameSettings
{
    public static class CharacterProperties
    {
        public static _CharacterProperties._CharacterData[] characters { get { return _GameSettings.Data.characterProperties.characters; } }

        /// <summary>
        /// Null when no character has that ID.
        /// </summary>
        public static _CharacterProperties._CharacterData GetCharacterByID(int id)
        {
            return characters.FirstOrDefault(x => x.ID == id);
        }
    }
}
