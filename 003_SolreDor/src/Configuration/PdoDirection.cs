namespace Configuration
{
    /// <summary>
    /// Direction of a PDO as the SoE command builder tests it. The value matches the PDO's
    /// direction (SortOrder): Input is 0, the direction of the transmit (input) PDOs.
    /// </summary>
    internal enum PdoDirection
    {
        Input = 0
    }
}
