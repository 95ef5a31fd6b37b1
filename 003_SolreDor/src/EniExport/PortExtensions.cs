/*
 * Extension methods that turn ESI port and port-physics enum values into display text from
 * StringTable, into single-letter physics codes, and between EcEsiPort and its B to D index form.
 * PhysicsToCode yields the 'K', 'Y' and 'H' letters that EcEsiPortInfo writes in
 * BuildPhysicsString and reads back in Parse. IndexToPort is what EcEsiPortInfo.ToOutName uses to
 * name an output slot.
 */
using App.Strings;
using SolreDor.Xml.Esi;
using DraneZa;
using Logger = DraneZa.Logger;

namespace EniExport;

static class PortExtensions {
    public static string PortToName(this EcEsiPort aa) {
        // Port A has no case of its own, so it and any other in-range value without a case get the
        // default text returned at the end.
        Logger.InternalError.AssertArgument(aa >= EcEsiPort.EPortA && aa <= EcEsiPort.EPortBackplane, StringTable.GetString1114());

        switch (aa) {
            case EcEsiPort.EPortB:            return StringTable.GetString1115();
            case EcEsiPort.EPortC:            return StringTable.GetString1116();
            case EcEsiPort.EPortD:            return StringTable.GetString1117();
            case EcEsiPort.EPortBackplane:    return StringTable.GetString1118();
        }

        return StringTable.GetString1119();
    }

    public static string PortToPrefixedName(this EcEsiPort aa) {
        // The name is a fixed table prefix followed by PortToName's result, so the same range
        // check applies.
        return StringTable.GetString1120() + PortToName(aa);
    }

    public static string PhysicsToName(this EcEsiPortPhysics aa) {
        Logger.InternalError.AssertArgument(aa >= 0 && aa <= EcEsiPortPhysics.EHotConnect, StringTable.GetString1121());

        switch (aa) {
            case EcEsiPortPhysics.EEbus:         return StringTable.GetString1122();
            case EcEsiPortPhysics.EEthernet:     return StringTable.GetString1123();
            case EcEsiPortPhysics.EBackplane:    return StringTable.GetString1124();
            case EcEsiPortPhysics.EHotConnect:   return StringTable.GetString1125();
        }

        return StringTable.GetString1126();
    }

    public static char PhysicsToCode(this EcEsiPortPhysics aa) {
        Logger.InternalError.AssertArgument(aa >= 0 && aa <= EcEsiPortPhysics.EHotConnect, StringTable.GetString1127());

        switch (aa) {
            case EcEsiPortPhysics.EEbus:         return 'K';
            case EcEsiPortPhysics.EEthernet:     return 'Y';
            case EcEsiPortPhysics.EHotConnect:   return 'H';
        }

        // Backplane and any other value without a letter give a space, which BuildPhysicsString
        // trims when it falls at the end.
        return ' ';
    }

    public static EcEsiPortIdx PortToIndex(this EcEsiPort aa) {
        Logger.InternalError.AssertArgument(aa >= EcEsiPort.EPortB && aa <= EcEsiPort.EPortD, StringTable.GetString1128());

        switch (aa) {
            case EcEsiPort.EPortB:            return EcEsiPortIdx.EPortBIdx;
            case EcEsiPort.EPortC:            return EcEsiPortIdx.EPortCIdx;
        }

        // Anything that is neither B nor C maps to the D index, including any value the assertion
        // lets through.
        return EcEsiPortIdx.EPortDIdx;
    }

    public static EcEsiPort IndexToPort(this EcEsiPortIdx aa) {
        switch (aa) {
            case EcEsiPortIdx.EPortBIdx:   return EcEsiPort.EPortB;
            case EcEsiPortIdx.EPortCIdx:   return EcEsiPort.EPortC;
            case EcEsiPortIdx.EPortDIdx:   return EcEsiPort.EPortD;
        }

        return EcEsiPort.EPortUndef;
    }
}
