/*
 * Declares an enum named Booleans with three named members.
 */
namespace ComplexEncounterSystem
{
    enum Booleans
    {
        hasSlainMonster,
        obtainedQuestItem,
        metSalvador
    }
}
