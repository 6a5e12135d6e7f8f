/*
 * Pairs a condition name with a met flag, and can print both as two console lines.
 */
using System;

namespace ComplexEncounterSystem
{
    class Condition
    {

        public bool ConditionMet { get; set; }
        public string Name { get; set; }
        public void PrintToConsole()
        {
            Console.WriteLine("Condition name: " + Name);
            Console.WriteLine("Condition met?: " + ConditionMet);
        }
    }
}
