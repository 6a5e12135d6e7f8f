/*
 * Holds a list of Condition objects, created empty with each instance.
 */
using System.Collections.Generic;

namespace ComplexEncounterSystem
{
    class ConditionPool
    {
        public List<Condition> pool = new List<Condition>();
    }
}
