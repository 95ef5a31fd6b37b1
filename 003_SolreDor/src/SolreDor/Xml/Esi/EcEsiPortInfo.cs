/*
 * Holds the physical connection type of a device's four ports, with port A as the input and B, C
 * and D as outputs, and converts it to and from a short letter string. The outputs sit in one
 * array in the order D, B, C; SetPhysics and Parse fill that array and the port properties read
 * it. BuildPhysicsString and Parse use the letters PhysicsToCode produces, so a string written by
 * one can be read by the other.
 */
using System;
using System.Text;
using EniExport;

namespace SolreDor.Xml.Esi;

/// <summary>
/// This class represents a Port definition.
/// </summary>
/// <remarks>
/// All ports have the same format and define for each port whether it is
/// connected via E-Bus, via Ethernet, via the backplane or whether a hot
/// connect group is connected via the port.
/// </remarks>
/// <seealso cref="EcEsiPortPhysics"/>
public class EcEsiPortInfo {

    /// <summary>
    /// Slot 0 holds port D, slot 1 port B and slot 2 port C; every setter and getter below uses
    /// this order.
    /// </summary>
    private readonly EcEsiPortPhysics[] _outPhysics = new EcEsiPortPhysics[NumberOfOutPorts];

    private EcEsiPortPhysics _inPhysics;

    public EcEsiPortPhysics InPhysics {
        get { return _inPhysics; }
    }

    /// <summary>
    /// Physical type of the other three ports.
    /// </summary>
    public EcEsiPortPhysics[] OutPhysics {
        get { return _outPhysics; }
    }

    public EcEsiPortPhysics PortAPhysics {
        get { return _inPhysics; }
    }

    public EcEsiPortPhysics PortBPhysics {
        get { return _outPhysics[1]; }
    }

    public EcEsiPortPhysics PortCPhysics {
        get { return _outPhysics[2]; }
    }

    public EcEsiPortPhysics PortDPhysics {
        get { return _outPhysics[0]; }
    }

    public EcEsiPortPhysics GetPhysics(EcEsiPort name) {
        switch (name) {
            case EcEsiPort.EPortA:            return PortAPhysics;
            case EcEsiPort.EPortB:            return PortBPhysics;
            case EcEsiPort.EPortC:            return PortCPhysics;
            case EcEsiPort.EPortD:            return PortDPhysics;
            // Backplane physics is not stored but returned as a constant, and any port value not
            // listed throws.
            case EcEsiPort.EPortBackplane:    return EcEsiPortPhysics.EBackplane;
        }

        throw new ArgumentException();
    }

    public void SetPhysics(EcEsiPortPhysics[] physics) {
        // The input is in port order A, B, C, D and needs at least four entries, or indexing
        // throws.
        _inPhysics = physics[0];
        _outPhysics[1] = physics[1];
        _outPhysics[2] = physics[2];
        _outPhysics[0] = physics[3];
    }

    public string BuildPhysicsString() {
        StringBuilder sb = new StringBuilder();

        sb.Append(PortAPhysics.PhysicsToCode());
        sb.Append(PortBPhysics.PhysicsToCode());
        sb.Append(PortCPhysics.PhysicsToCode());
        sb.Append(PortDPhysics.PhysicsToCode());

        // TrimEnd drops trailing spaces from ports whose physics has no letter, e.g. Ethernet on
        // A, E-Bus on B and no letter on C and D gives "YK".
        return sb.ToString().TrimEnd();
    }

    public EcEsiPort MatchFirstOutputPort(EcEsiPortPhysics matchPhys) {
        // Array.IndexOf gives the first slot holding matchPhys, or -1; that position is cast to
        // EcEsiPortIdx, and IndexToPort yields EPortUndef for any position it has no case for.
        return ToOutName(Array.IndexOf(_outPhysics, matchPhys));
    }

    public bool MatchInputPort(EcEsiPortPhysics phys) {
        return _inPhysics == phys;
    }

    public void Parse(string physicsString) {
        // Null or empty text leaves the current physics unchanged.
        if (string.IsNullOrEmpty(physicsString)) return;

        EcEsiPortPhysics[] physics = new EcEsiPortPhysics[NumberOfOutPorts + 1];

        // Only the first four characters are read. An unknown letter, a space, or a port past the
        // end of a shorter string leaves that port at the enum's default value.
        for (int idx = 0; idx < Math.Min(physicsString.Length, NumberOfOutPorts + 1); idx++) {
            if      (physicsString[idx] == 'Y')
                physics[idx] = EcEsiPortPhysics.EEthernet;
            else if (physicsString[idx] == 'K')
                physics[idx] = EcEsiPortPhysics.EEbus;
            else if (physicsString[idx] == 'H')
                physics[idx] = EcEsiPortPhysics.EHotConnect;
        }

        _inPhysics = physics[0];
        _outPhysics[1] = physics[1];
        _outPhysics[2] = physics[2];
        _outPhysics[0] = physics[3];
    }

    public const int NumberOfOutPorts = 3;

    public static EcEsiPort ToOutName(int idx) {
        return ((EcEsiPortIdx) idx).IndexToPort();
    }
}
