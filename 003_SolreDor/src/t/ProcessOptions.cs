/*
 * The parts of a slave's configuration the module layout of a modular slave updates. The short
 * names are the ones the module list uses: a for the PDOs, B for the init commands and b for the
 * object dictionary.
 */
namespace t
{
    [System.Flags]
    internal enum ProcessOptions
    {
        Pdos = 1,
        InitCommands = 2,
        ObjectDictionary = 4,
        a = Pdos,
        B = InitCommands,
        b = ObjectDictionary,
    }
}
