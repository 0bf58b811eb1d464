// Stand-in for R2API's content addition: the set of entity state types added to the game's
// content, which the host reads.
using System;
using System.Collections.Generic;
using EntityStates;

namespace R2API
{
    public static class ContentAddition
    {
        public static readonly HashSet<Type> entityStates = new HashSet<Type>();

        public static void AddEntityState<T>(out bool wasAdded) where T : EntityState
        {
            wasAdded = entityStates.Add(typeof(T));
        }
    }
}
