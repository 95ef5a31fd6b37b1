/*
 * The parts of a slave's configuration the module layout of a modular slave updates.
 */
namespace t
{
    [System.Flags]
    internal enum ProcessOptions
    {
        Pdos = 1,
        InitCommands = 2,
        ObjectDictionary = 4,
    }
}
