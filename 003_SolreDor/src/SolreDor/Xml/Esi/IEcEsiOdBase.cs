/*
 * Declares the CoE and SoE data type, access flag and EtherCAT state enums for the Xml.Esi
 * namespace. Each repeats the matching SyvoLio enum in the SolreDor namespace name for name and in
 * the same order, so same-named members also share the same implicit number.
 * EcEsiSoeOdDataTypeConverter and EcEsiSoeOdAccessFlagsHelper turn the SoE values into resource
 * text and parse that text back.
 */
namespace SolreDor.Xml.Esi
{
    using System.Xml.Serialization;

    public enum EcEsiCoeOdDataType
    {
        /// <summary>
        /// EUnknown is 0, so it is also the value of a defaulted or uninitialised field of this
        /// type.
        /// </summary>
        EUnknown,	    

        ENoEntry,       

        EBoolean,       
        EBit,           
        EByte,          
        EWord,          
        EDword,         

        EBit1,		    
        EBit2,		    
        EBit3,		    
        EBit4,		    
        EBit5,		    
        EBit6,		    
        EBit7,		    
        EBit8,		    
        EBit9,		    
        EBit10,		    
        EBit11,		    
        EBit12,		    
        EBit13,		    
        EBit14,		    
        EBit15,		    
        EBit16,		    

        EBitArr8,	    
        EBitArr16,	    
        EBitArr32,	    

        EInteger8,	    
        EInteger16,	    
        EInteger24,	    
        EInteger32,	    
        EInteger40,	    
        EInteger48,	    
        EInteger56,	    
        EInteger64,	    

        EUnsigned8,	    
        EUnsigned16,	
        EUnsigned24,	
        EUnsigned32,	
        EUnsigned40,	
        EUnsigned48,	
        EUnsigned56,	
        /// <summary>
        /// As in SyvoLioCoeOdDataType, the two time types come before EUnsigned64, which makes
        /// EUnsigned64 43.
        /// </summary>
        ETimeOfDay,	    
        ETimeDifference,
        EUnsigned64,	

        EReal32,	    
        EReal64,		

        EVisibleString,	
        EOctetString,	
        EUnicodeString,	

        EArrayOfInteger16,
        EArrayOfInteger8,
        EArrayOfInteger32,
        EArrayOfUnsigned32,

    }

    public enum EcEsiCoeOdAccessFlags
    {
        ENoAccess,
        EReadOnly,
        EWriteOnly,
        EReadWrite,
    }

    public enum EcEsiCoeOdEthercatState
    {
        EPreop,
        ESafeop,
        EOp,
    }

    /// <summary>
    /// EcEsiSoeOdDataTypeConverter names every member from EBoolean to EArrayOfUnsigned32. EUnknown
    /// and ENoEntry both turn into the unknown-type text, and parsing text never yields ENoEntry.
    /// </summary>
    public enum EcEsiSoeOdDataType
    {
        EUnknown,	    

        ENoEntry,       

        EBoolean,       
        EBit,           
        EByte,          
        EWord,          
        EDword,         

        EBit1,		    
        EBit2,		    
        EBit3,		    
        EBit4,		    
        EBit5,		    
        EBit6,		    
        EBit7,		    
        EBit8,		    

        EBitArr8 ,	    
        EBitArr16,	    
        EBitArr32,	    

        EInteger8,	    
        EInteger16,	    
        EInteger24,	    
        EInteger32,	    
        EInteger40,	    
        EInteger48,	    
        EInteger56,	    
        EInteger64,	    

        EUnsigned8,	    
        EUnsigned16,	
        EUnsigned24,	
        EUnsigned32,	
        EUnsigned40,	
        EUnsigned48,	
        EUnsigned56,	
        EUnsigned64,	

        EReal32,	    
        EReal64,		

        EVisibleString,	
        EOctetString,	
        EUnicodeString,	

        EArrayOfInteger16,
        EArrayOfInteger8,
        EArrayOfInteger32,
        EArrayOfUnsigned32,
    }

    /// <summary>
    /// ENoAccess has no text of its own, so EcEsiSoeOdAccessFlagsHelper.GetName returns the
    /// unknown-flags text for it.
    /// </summary>
    public enum EcEsiSoeOdAccessFlags
    {
        ENoAccess,
        EReadOnly,
        EWriteOnly,
        EReadWrite,
    }

    public enum EcEsiSoeOdEthercatState
    {
        EPreop,
        ESafeop,
        EOp,
    }
}
