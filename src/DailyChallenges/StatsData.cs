/*
 * Stores stat type names as an asset. GetOptions copies them into a string array in the same
 * order, and an empty array gives an empty result.
 */
using UnityEngine;

namespace DailyChallenges
{
    [System.Serializable] public class Stat
    {
        [SerializeField] public string statType;

    }


    
    [CreateAssetMenu(fileName = "StatsData", menuName = "Daily Challenges/Stats Data")]

    public class StatsData : ScriptableObject
    {

        [SerializeField] Stat[] stats;

        string[] GetOptions()
        {
            string[] options = new string[stats.Length];
            for( int i = 0; i < stats.Length; i++)
            {
                options[i] = stats[i].statType;
            }
            return options;

           
        }

    }
}
