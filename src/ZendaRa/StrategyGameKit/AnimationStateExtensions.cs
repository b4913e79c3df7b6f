/*
 * Builds a table of enum member names once, in the static constructor, so AsString is a dictionary
 * lookup. If two members share a numeric value, Add throws and type initialization fails.
 */
using System;
using System.Collections.Generic;

namespace ZendaRa.StrategyGameKit
{
    public static class AnimationStateExtensions
    {
        private static Dictionary<int, string> animationStatesAsStrings;

        static AnimationStateExtensions()
        {
            animationStatesAsStrings = new Dictionary<int, string>();
            foreach (AnimationState state in Enum.GetValues(typeof(AnimationState)))
            {
                animationStatesAsStrings.Add((int)state, Enum.GetName(typeof(AnimationState), state));
            }
        }

        public static string AsString(this AnimationState state)
        {
            // A value that is not a defined member has no key, so the lookup throws
            // KeyNotFoundException.
            return animationStatesAsStrings[(int)state];
        }
    }
}
