/*
 * Either a fixed number (Set) or a registered custom value adjusted by a modifier (Variable).
 * Percentage multiplies by modifier/100, so a value of 40 with modifier 50 gives 20.
 */
using System;
using Sirenix.OdinInspector;

namespace DailyChallenges
{
    [Serializable]
    public class VariableData
    {
        public ChallengeData.GoalType goalType;
        [HideIf("UseVariableGoal", true)]
        public double statValue;
        [ValueDropdown("GetChallengeTypes")]
        [ShowIf("UseVariableGoal", true)]
        public string variableGoalType;
        [ShowIf("UseVariableGoal", true)]
        public ChallengeData.ModifierType variableGoalModifierType;
        [ShowIf("UseModifier", true)]
        public float variableModifier;
    }
}
