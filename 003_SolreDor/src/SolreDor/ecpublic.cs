namespace SolreDor
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public enum SolreDorCode
    {
        EUnknown = -1,
        EDebug = 0,
        EStatBase = 100,
        EStatUpdateDependenciesStarted = 101,
        EStatUpdateDependenciesStopped = 102,
        EStatEniErrorsOccurred = 103,
        EInfBase = 200,
        EInfEniErrorsSolved = 201,
        EInfUnableToHandleOdObject = 202,
        EInfDatatypeNotFound = 203,
        EInfDuplicateEsiDeviceFound = 204,
        EWrnBase = 300,
        EWrnProcessingExtModuleFailed = 301,
        EWrnAddingEsiFileFailed = 302,
        EWrnDeletingEsiFileFailed = 303,
        EWrnExportingEsiFileFailed = 304,
        EWrnDuplicateOdObj = 305,
        EWrnAddingEsiReferenceFailed = 306,
        EWrnDcOversamplingNotSupported = 307,
        EWrnEsiDeviceGroupNotFound = 308,
        EWrnParsingEsiFileFailed = 309,
        EWrnDuplicateEsiDeviceInEsiFound = 310,
        EWrnEniImportCheckSettings = 311,
        EWrnOdDatatypeIsNotDeclared = 312,
        EWrnOdBaseTypeNameIsNotDeclared = 313,
        EWrnEniImportCheckSlaves = 314,
        EWrnInSyncMgrNotDef = 315,
        EWrnOutSyncMgrNotDef = 316,
        EWrnParsingExtModuleFailed = 317,
        EWrnMaxSyncManagerSize = 318,
        EWrnMinSyncManagerSize = 319,
        EWrnDuplicatePdoEntry = 320,
        EWrnProtocolIsNotSupportedFromMaster = 321,
        EWrnMboxStateChangeIsNotSupported = 322,
        EWrnVariableWithSameNameFound = 323,
        EWrnCrc32ContainsInvalidWhiteSpaces = 324,
        EErrBase = 400,
        EErrWritingEniFileFailed = 402,
        EErrNoMailboxInSyncMgrConfigured = 403,
        EErrNoMailboxOutSyncMgrConfigured = 404,
        EErrCreateAlignPdoUndefInSyncMgr = 405,
        EErrCreateAlignPdoUndefOutSyncMgr = 406,
        EErrMailBoxInSyncMgrNotDef = 407,
        EErrSyncMgrIdxOfFmmuIsOutOfBounds = 408,
        EErrInvalidSyncMgrConfig = 409,
        EErrProcessingXMLSchemaFailed = 410,
        EErrCompilingXMLSchemaFailed = 411,
        EErrReadingEsiFileFailed = 412,
        EErrLoadingEsiFileCacheFailed = 413,
        EErrReadingEsiDirectoryFailed = 414,
        EErrEvalVersionExpired = 415,
        EErrRestrictedVersionWithoutEniExport = 416,
        EErrOverlappingOffsets = 417,
        EErrMasterHasNoDcSupport = 418,
        EErrParsingEniFileFailed = 419,
        EErrLrwActivatedForSlaveOfGroup = 420,
        EErrNoEsiEntryFoundInCache = 422,
        EErrSlavesWithSamePhyAddressFound = 423,
        EErrVariableWithSameNameFound = 424,
        EErrSlavesWithSameNameFound = 425,
        EErrCopySlaveFailed = 426,
        EErrSlavesWithSameStationAliasAddressFound = 427,
        EErrProtocolIsNotSupportedFromMaster = 428,
        EErrInvalidS2SInCylceFound = 429,
        EErrParsingFileFailed = 430,
        EErrNoSciEntryFoundInCache = 431,
        EErrPdoEntryWithSameNameFound = 432,
        EErrNoOutputSyncUnit = 433,
        EErrNoInputSyncUnit = 434,
        EErrOutputSyncMgrOfFmmuNotFound = 435,
        EErrInputSyncMgrOfFmmuNotFound = 436,
    }
    public enum SyvoLioOdDataType
    {
        EUnknown = 0,
        ENoEntry = 1,
        EBoolean = 2,
        EBit = 3,
        EByte = 4,
        EWord = 5,
        EDword = 6,
        EBit1 = 7,
        EBit2 = 8,
        EBit3 = 9,
        EBit4 = 10,
        EBit5 = 11,
        EBit6 = 12,
        EBit7 = 13,
        EBit8 = 14,
        EBit9 = 15,
        EBit10 = 16,
        EBit11 = 17,
        EBit12 = 18,
        EBit13 = 19,
        EBit14 = 20,
        EBit15 = 21,
        EBit16 = 22,
        EBitArr8 = 23,
        EBitArr16 = 24,
        EBitArr32 = 25,
        EInteger8 = 26,
        EInteger16 = 27,
        EInteger24 = 28,
        EInteger32 = 29,
        EInteger40 = 30,
        EInteger48 = 31,
        EInteger56 = 32,
        EInteger64 = 33,
        EUnsigned8 = 34,
        EUnsigned16 = 35,
        EUnsigned24 = 36,
        EUnsigned32 = 37,
        EUnsigned40 = 38,
        EUnsigned48 = 39,
        EUnsigned56 = 40,
        ETimeOfDay = 41,
        ETimeDifference = 42,
        EUnsigned64 = 43,
        EReal32 = 44,
        EReal64 = 45,
        EVisibleString = 46,
        EArrayOfUnsigned8 = 47,
        EArrayOfUnsigned16 = 48,
        EArrayOfInteger16 = 49,
        EArrayOfInteger8 = 50,
        EArrayOfInteger32 = 51,
        EArrayOfUnsigned32 = 52,
    }
    public enum SyvoLioOdAccessFlags
    {
        ENoAccess = 0,
        EReadOnly = 1,
        EWriteOnly = 2,
        EReadWrite = 3,
    }
    public enum SyvoLioOdEthercatState
    {
        EPreop = 0,
        ESafeop = 1,
        EOp = 2,
    }

    [Obsolete("Please use 'SolreDor.ISyvoLioFileIo' or 'EcCore.IEcFileIo' instead.", true)]
    public interface IEcDataIo : ISyvoLioFileIo, DraneZa.IEcResFileIo
    {
        Stream GetReadEmiStream(string emiName);
        HashSet<string> GetEmiSet();
        Stream CreateEmi(string emiName);
        bool DeleteEmi(string path);
        string GetUserManualFileName();
        string GetUserConfigFileName();
        string GetCapturePath();
        string GetPcapPath();
    }

    public interface ISyvoLioFileIo : DraneZa.IEcResFileIo
    {
        Stream GetReadEsiCacheStream();
        Stream GetWriteEsiCacheStream();
        Stream GetReadEsiBinStream(string binFileName);
        Stream GetWriteEsiBinStream(string binFileName);
        Stream GetReadEsiStream(string esiName);
        Stream GetReadRelativeFileStream(string reference, string referrer);
        HashSet<string> GetEsiSet();
        bool AddEsi(string esiName);
        bool AddEsiReference(string esiName, string reference);
        bool DeleteEsi(string esiName);
        string FindEsi(string esiName);
        bool ExportEsi(string esiName, string destFileName);
        Stream GetReadSchemaStream(string schemaName);
        bool DeleteEtherCatBinFolder();
        string GetLogFileName();
        string GetSchemaPath();
    }

    public interface ISyvoLioOdEntry
    {
        SyvoLioOdEnumDtor EnumDescription { get; }
        uint BitSize { get; }
        SyvoLioOdValue Value { get; }
        string ConvertMasterStringFromBytes(byte[] text, bool isUnicode);
    }

    public interface IEcSerializationInfo
    {
        string GetLanguageTag();
        string GetSlaveType();
        string GetXmlSource();
        void ReportError(string msg, string data);
    }

    namespace Xml.Eni
    {
        public enum EEniEoeFrameType
        {
            EUnknown = -1,
            EFragmentRequest = 0,
            ETimestampResponse = 1,
            EIpParameterRequest = 2,
            ESetMacAddressFilterRequest = 4,
        }
        public enum SyvoLioCommandType
        {
            ENop = 0,
            EAprd = 1,
            EApwr = 2,
            EAprw = 3,
            EFprd = 4,
            EFpwr = 5,
            EFprw = 6,
            EBrd = 7,
            EBwr = 8,
            EBrw = 9,
            ELrd = 10,
            ELwr = 11,
            ELrw = 12,
            EArmw = 13,
            EFrmw = 14,
        }
        public enum SyvoLioPdoEntrySwapDataType
        {
            ENoSwap = 0,
            ESwapHbLb = 1,
            ESwapHwLw = 2,
            ESwapBoth = 3,
        }
        public enum SyvoLioPdoType
        {
            EInput = 0,
            EOutput = 1,
            EBoth = 2,
            ESafetyParaMapping = 3,
        }
        public enum SyvoLioPortNumber
        {
            EPortUndef = 0,
            EPortA = 1,
            EPortB = 2,
            EPortC = 3,
            EPortD = 4,
        }
        public enum SyvoLioRequiresType
        {
            EUndefined = 0,
            EFrame = 1,
            ECycle = 2,
        }
        [Flags]
        public enum SyvoLioSoeElementFlags : byte
        {
            EDataState = 1,
            EName = 2,
            EAttribute = 4,
            EUnit = 8,
            EMin = 16,
            EMax = 32,
            EValue = 64,
            EDefaultValue = 128,
        }
        public enum SyvoLioSoeOpCode : byte
        {
            EReadReq = 1,
            EReadRsp = 2,
            EWriteReq = 3,
            EWriteRsp = 4,
        }
        public enum SyvoLioStateType
        {
            EInit = 0,
            EPreop = 1,
            ESafeop = 2,
            EOp = 3,
            EUnknown = 4,
        }
        public enum SyvoLioSyncManagerType
        {
            EUndefined = 0,
            EMboxOut = 1,
            EMboxIn = 2,
            EOutputs = 3,
            EInputs = 4,
        }
        public enum SyvoLioTransitionType
        {
            EUndef = 0,
            EIp = 1,
            EPs = 2,
            EPi = 3,
            ESp = 4,
            ESo = 5,
            ESi = 6,
            EOs = 7,
            EOp = 8,
            EOi = 9,
            EIb = 10,
            EBi = 11,
            EIi = 12,
            EPp = 13,
            ESs = 14,
        }
        public enum SyvoLioValidateType
        {
            EUndefined = 0,
            EEqual = 1,
            ENotEqual = 2,
            EEqualOrGreater = 3,
            EEqualOrLower = 4,
            EGreater = 5,
            ELower = 6,
            ENotCompared = 7,
        }

        public interface ISyvoLioSerializeable
        {
            void GenerateXml(System.Xml.XmlWriter writer, SyvoLioSerializationInfo serInfo);
        }
    }
    namespace Xml.Esi
    {
        public enum EcEsiEngineCode
        {
            EUnknown = -1,
            EDebug = 0,
            EStatBase = 100,
            EInfBase = 200,
            EInfUnableToHandleOdObject = 201,
            EInfUnableToHandleCoeOdObject = EInfUnableToHandleOdObject,
            EInfDatatypeNotFound = 202,
            EWrnBase = 300,
            EWrnProcessingExtModuleFailed = 301,
            EWrnParsingEsiFileFailed = 302,
            EWrnOdDatatypeIsNotDeclared = 303,
            EWrnCoeOdDatatypeIsNotDeclared = EWrnOdDatatypeIsNotDeclared,
            EWrnOdBaseTypeNameIsNotDeclared = 304,
            EWrnCoeOdBaseTypeNameIsNotDeclared = EWrnOdBaseTypeNameIsNotDeclared,
            EWrnParsingExtModuleFailed = 305,
            EWrnCrc32ContainsInvalidWhiteSpaces = 306,
            EErrBase = 400,
            EErrReadingEsiFileFailed = 401,
        }
        public enum EcEsiFmmuType
        {
            EUndefined = 0,
            EOutputs = 1,
            EInputs = 2,
            EMboxstate = 3,
        }
        public enum EcEsiInfoOdAccessFlags
        {
            ERo = 0,
            ERw = 1,
            EWo = 2,
        }
        public enum EcEsiInfoOdAccessRestrictions
        {
            ENoRestrictions = 0,
            EPreOp = 1,
            EPreOpSafeOp = 2,
            EPreOpOp = 3,
            ESafeOp = 4,
            ESafeOpOp = 5,
            EOp = 6,
        }
        public enum EcEsiInfoOdCategory
        {
            EOptional = 0,
            EMandatory = 1,
            EConditional = 2,
        }
        public enum EcEsiInfoOdPdoMapping
        {
            ENone = 0,
            ETxPdo = 1,
            ERxPdo = 2,
            ETxOrRxPdo = 3,
        }
        public enum EcEsiInfoOdSafetyMapping
        {
            ENone = 0,
            ESafetyInputs = 1,
            ESafetyOutputs = 2,
            ESafetyInputOrOutput = 3,
            ESafetyParameterSet = 4,
        }
        public enum EcEsiInfoOdSdoAccess
        {
            ENotSet = 0,
            ECompleteAccess = 1,
            ESubIndexAccess = 2,
        }
        public enum EcEsiInfoProfileNo
        {
            ENoProfile = 0,
            ECia402 = 1,
            EMdp5001 = 2,
        }
        public enum EcEsiOdAccessFlags
        {
            ENoAccess = 0,
            EReadOnly = 1,
            EWriteOnly = 2,
            EReadWrite = 3,
        }
        public enum EcEsiOdDataType
        {
            EUnknown = 0,
            ENoEntry = 1,
            EBoolean = 2,
            EBit = 3,
            EByte = 4,
            EWord = 5,
            EDword = 6,
            EBit1 = 7,
            EBit2 = 8,
            EBit3 = 9,
            EBit4 = 10,
            EBit5 = 11,
            EBit6 = 12,
            EBit7 = 13,
            EBit8 = 14,
            EBit9 = 15,
            EBit10 = 16,
            EBit11 = 17,
            EBit12 = 18,
            EBit13 = 19,
            EBit14 = 20,
            EBit15 = 21,
            EBit16 = 22,
            EBitArr8 = 23,
            EBitArr16 = 24,
            EBitArr32 = 25,
            EInteger8 = 26,
            EInteger16 = 27,
            EInteger24 = 28,
            EInteger32 = 29,
            EInteger40 = 30,
            EInteger48 = 31,
            EInteger56 = 32,
            EInteger64 = 33,
            EUnsigned8 = 34,
            EUnsigned16 = 35,
            EUnsigned24 = 36,
            EUnsigned32 = 37,
            EUnsigned40 = 38,
            EUnsigned48 = 39,
            EUnsigned56 = 40,
            ETimeOfDay = 41,
            ETimeDifference = 42,
            EUnsigned64 = 43,
            EReal32 = 44,
            EReal64 = 45,
            EVisibleString = 46,
            EArrayOfUnsigned8 = 47,
            EArrayOfUnsigned16 = 48,
            EArrayOfInteger16 = 49,
            EArrayOfInteger8 = 50,
            EArrayOfInteger32 = 51,
            EArrayOfUnsigned32 = 52,
        }
        public enum EcEsiOdEthercatState
        {
            EPreop = 0,
            ESafeop = 1,
            EOp = 2,
        }
#if ECPUBLIC_ENUM_COPIES // the same enum stands in SolreDor/Xml/Esi/EcEsiPdoEntrySwapDataType.cs, which the build uses
        public enum EcEsiPdoEntrySwapDataType
        {
            ENoSwap = 0,
            ESwapHbLb = 1,
            ESwapHwLw = 2,
            ESwapBoth = 3,
        }
#endif
        public enum EcEsiPdoType
        {
            EInput = 0,
            EOutput = 1,
            EBoth = 2,
            ESafetyParaMapping = 3,
        }
        public enum EcEsiPort
        {
            EPortUndef = -1,
            EPortA = 10,
            EPortB = 11,
            EPortC = 12,
            EPortD = 13,
            EPortBackplane = 187,
        }
        public enum EcEsiPortIdx
        {
            EPortDIdx = 0,
            EPortBIdx = 1,
            EPortCIdx = 2,
        }
        public enum EcEsiPortPhysics
        {
            EUnused = 0,
            EEbus = 1,
            EEthernet = 2,
            EBackplane = 3,
            EHotConnect = 4,
        }
#if ECPUBLIC_ENUM_COPIES // the same enum stands in SolreDor/Xml/Esi/EcEsiSafetyPdoType.cs, which the build uses
        public enum EcEsiSafetyPdoType
        {
            EFSoeNone = 0,
            EFSoeSlave = 1,
            EFSoeMultipleSlave = 2,
            EFSoeMaster = 3,
            EFSoeMultipleMaster = 4,
        }
#endif
        public enum EcEsiSyncManagerType
        {
            EUndefined = 0,
            EMboxOut = 1,
            EMboxIn = 2,
            EOutputs = 3,
            EInputs = 4,
        }
        public enum EcEsiTransitionType
        {
            EUndef = 0,
            EIp = 1,
            EPs = 2,
            EPi = 3,
            ESp = 4,
            ESo = 5,
            ESi = 6,
            EOs = 7,
            EOp = 8,
            EOi = 9,
            EIb = 10,
            EBi = 11,
            EIi = 12,
            EPp = 13,
            ESs = 14,
        }
        public enum EcEsiVersionCheckType
        {
            ENone = 0,
            EEq = 1,
            ELwEq = 2,
            EHwEq = 3,
            EEqOrG = 4,
            ELwEqHwEqOrG = 5,
            EHwEqLwEqOrG = 6,
        }

        public interface IEcEsiOdEntry
        {
            EcEsiOdEnumDtor EnumDescription { get; }
            uint BitSize { get; }
            EcEsiOdValue Value { get; }
        }

        public interface IEcEsiSerializeable
        {
            void SerializeXml(System.Xml.XmlWriter writer);
            bool DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node);
        }

        public interface IEsiManagerEsiReferenceHandler
        {
            void OnEsiReferenceFound(string esiName, string reference);
            void OnInvalidEsiFound(string esiName, int line, int pos, string msg);
            void OnDuplicateDeviceFound(string esiName1, string esiName2, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
            void OnInvalidDeviceFound(string esiName, uint vendorId, uint productCode, uint revisionNo, string device1, string device2);
            void OnInvalidEsiReferenceFound(string esiName, string reference, int line, int pos, string msg);
        }
    }
}
