/*
 * Declares a Button class that has no members or behavior.
 */
namespace ComplexEncounterSystem
{
    class Button
    {

    }
}
