#pragma warning disable 1591

namespace SolreDor.Xsd.Generated {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSafetyMapping {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("si")]
        SafetyInputOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SI")]
        SafetyInputOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("so")]
        SafetyOutputOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SO")]
        SafetyOutputOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("sio")]
        SafetyIoOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SIO")]
        SafetyIoOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("sp")]
        SafetyPulseOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SP")]
        SafetyPulseOn,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsSdoAccess {
        
        /// <remarks/>
        CompleteAccess,
        
        /// <remarks/>
        SubIndexAccess,
        
        /// <remarks/>
        NotSet,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ObjectTypeFlagsTransition {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        PS,
        
        /// <remarks/>
        SO,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SlotTypeTreeView {
        
        /// <remarks/>
        SLOTGROUP,
        
        /// <remarks/>
        SLOT,
        
        /// <remarks/>
        SLOTCOMPACT,
        
        /// <remarks/>
        PDO,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsCategory {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("m")]
        Mandatory,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("o")]
        Optional,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("c")]
        Conditional,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsPdoMapping {
        
        /// <remarks/>
        No,
        
        /// <remarks/>
        T,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        RT,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("t")]
        TransmitAlt,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("r")]
        ReceiveAlt,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tr")]
        TransmitReceiveAlt,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("rt")]
        ReceiveTransmitAlt,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum SubItemTypeFlagsSafetyMapping {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("si")]
        SafetyInputOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SI")]
        SafetyInputOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("so")]
        SafetyOutputOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SO")]
        SafetyOutputOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("sio")]
        SafetyIoOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SIO")]
        SafetyIoOn,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("sp")]
        SafetyPulseOff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("SP")]
        SafetyPulseOn,
    }
}

#pragma warning restore 1591
