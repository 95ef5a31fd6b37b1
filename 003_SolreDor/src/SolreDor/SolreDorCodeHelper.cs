/*
 * Turns a SolreDorCode into a display text and a LogMsg value. GetName gets a per-code text from
 * the NameToString switch and then swaps four table strings for the default slave and master
 * names. GetLogMsg forwards to the separate ToLogMsg switch. The two switches are independent, so
 * a code listed in one can fall to the other's default, and a new code needs a case in both.
 * Neither method keeps any state.
 */
using App.Strings;
using DraneZa.Logger;
using System;

namespace SolreDor
{
  public static class SolreDorCodeHelper
  {
    /// <summary>
    /// Public extension giving the display text of a code with the default slave and master names
    /// filled in.
    /// </summary>
    public static string GetName(this SolreDorCode input)
    {
      // Each Replace runs on the output of the one before. Two table strings become
      // DefaultSlaveName and two become DefaultMasterName. Example: a text holding the first
      // search string twice gets both occurrences replaced, because String.Replace replaces every
      // match. Because the calls are chained, a default name that itself contained a later search
      // string would be replaced again.
      return input.NameToString().Replace(StringTable.GetString254(), SolreDorDefaults.DefaultSlaveName).Replace(StringTable.GetString256(), SolreDorDefaults.DefaultSlaveName).Replace(StringTable.GetString252(), SolreDorDefaults.DefaultMasterName).Replace(StringTable.Text684(), SolreDorDefaults.DefaultMasterName);
    }

    /// <summary>
    /// Private lookup from code to text. An enum value outside the listed members, including an
    /// integer cast to SolreDorCode, reaches the default branch.
    /// </summary>
    private static string NameToString(this SolreDorCode c)
    {
      // Every case returns at once, so the order of the cases has no effect on the result.
      switch (c)
      {
        // EDebug has a text here, so GetName works for it, while GetLogMsg returns EcLogMsgEmpty
        // for it.
        case SolreDorCode.EDebug:
          return StringTable.Text685();
        case SolreDorCode.EStatUpdateDependenciesStarted:
          return StringTable.Text686();
        case SolreDorCode.EStatUpdateDependenciesStopped:
          return StringTable.Text687();
        case SolreDorCode.EStatEniErrorsOccurred:
          return StringTable.Text688();
        case SolreDorCode.EInfEniErrorsSolved:
          return StringTable.Text689();
        case SolreDorCode.EInfUnableToHandleOdObject:
          return StringTable.Text690();
        case SolreDorCode.EInfDatatypeNotFound:
          return StringTable.Text691();
        // EInfDuplicateEsiDeviceFound and EWrnDuplicateEsiDeviceInEsiFound, further down, use
        // separate texts and separate LogMsg values.
        case SolreDorCode.EInfDuplicateEsiDeviceFound:
          return StringTable.Text692();
        case SolreDorCode.EWrnProcessingExtModuleFailed:
          return StringTable.Text693();
        case SolreDorCode.EWrnAddingEsiFileFailed:
          return StringTable.Text694();
        case SolreDorCode.EWrnDeletingEsiFileFailed:
          return StringTable.Text695();
        case SolreDorCode.EWrnExportingEsiFileFailed:
          return StringTable.Text696();
        case SolreDorCode.EWrnDuplicateOdObj:
          return StringTable.Text697();
        case SolreDorCode.EWrnAddingEsiReferenceFailed:
          return StringTable.Text698();
        case SolreDorCode.EWrnDcOversamplingNotSupported:
          return StringTable.Text699();
        case SolreDorCode.EWrnEsiDeviceGroupNotFound:
          return StringTable.Text700();
        case SolreDorCode.EWrnParsingEsiFileFailed:
          return StringTable.Text701();
        case SolreDorCode.EWrnDuplicateEsiDeviceInEsiFound:
          return StringTable.Text702();
        case SolreDorCode.EWrnEniImportCheckSettings:
          return StringTable.Text703();
        case SolreDorCode.EWrnOdDatatypeIsNotDeclared:
          return StringTable.Text704();
        case SolreDorCode.EWrnOdBaseTypeNameIsNotDeclared:
          return StringTable.Text705();
        case SolreDorCode.EWrnEniImportCheckSlaves:
          return StringTable.Text706();
        case SolreDorCode.EWrnInSyncMgrNotDef:
          return StringTable.Text707();
        case SolreDorCode.EWrnOutSyncMgrNotDef:
          return StringTable.GetString708();
        case SolreDorCode.EWrnParsingExtModuleFailed:
          return StringTable.GetString709();
        case SolreDorCode.EWrnMaxSyncManagerSize:
          return StringTable.GetString710();
        case SolreDorCode.EWrnMinSyncManagerSize:
          return StringTable.GetString711();
        case SolreDorCode.EWrnDuplicatePdoEntry:
          return StringTable.GetString712();
        // GetString713 is also returned for EErrProtocolIsNotSupportedFromMaster, so the two codes
        // give the same text in GetName and differ only in their LogMsg.
        case SolreDorCode.EWrnProtocolIsNotSupportedFromMaster:
          return StringTable.GetString713();
        case SolreDorCode.EWrnMboxStateChangeIsNotSupported:
          return StringTable.GetString714();
        case SolreDorCode.EWrnVariableWithSameNameFound:
          return StringTable.GetString715();
        case SolreDorCode.EWrnCrc32ContainsInvalidWhiteSpaces:
          return StringTable.GetString716();
        case SolreDorCode.EErrWritingEniFileFailed:
          return StringTable.GetString717();
        case SolreDorCode.EErrNoMailboxInSyncMgrConfigured:
          return StringTable.GetString718();
        case SolreDorCode.EErrNoMailboxOutSyncMgrConfigured:
          return StringTable.GetString719();
        case SolreDorCode.EErrCreateAlignPdoUndefInSyncMgr:
          return StringTable.GetString720();
        case SolreDorCode.EErrCreateAlignPdoUndefOutSyncMgr:
          return StringTable.GetString721();
        case SolreDorCode.EErrMailBoxInSyncMgrNotDef:
          return StringTable.GetString722();
        case SolreDorCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds:
          return StringTable.GetString723();
        case SolreDorCode.EErrInvalidSyncMgrConfig:
          return StringTable.GetString724();
        case SolreDorCode.EErrProcessingXMLSchemaFailed:
          return StringTable.GetString725();
        case SolreDorCode.EErrCompilingXMLSchemaFailed:
          return StringTable.GetString726();
        case SolreDorCode.EErrReadingEsiFileFailed:
          return StringTable.GetString727();
        case SolreDorCode.EErrLoadingEsiFileCacheFailed:
          return StringTable.GetString728();
        case SolreDorCode.EErrReadingEsiDirectoryFailed:
          return StringTable.GetString729();
        case SolreDorCode.EErrEvalVersionExpired:
          return StringTable.GetString730();
        case SolreDorCode.EErrRestrictedVersionWithoutEniExport:
          return StringTable.GetString731();
        case SolreDorCode.EErrOverlappingOffsets:
          return StringTable.GetString732();
        case SolreDorCode.EErrMasterHasNoDcSupport:
          return StringTable.GetString733();
        case SolreDorCode.EErrParsingEniFileFailed:
          return StringTable.GetString734();
        case SolreDorCode.EErrLrwActivatedForSlaveOfGroup:
          return StringTable.GetString735();
        case SolreDorCode.EErrNoEsiEntryFoundInCache:
          return StringTable.GetString736();
        // Duplicate physical addresses and duplicate station alias addresses have separate texts
        // here and separate LogMsg values, so callers can tell them apart by either.
        case SolreDorCode.EErrSlavesWithSamePhyAddressFound:
          return StringTable.GetString737();
        case SolreDorCode.EErrVariableWithSameNameFound:
          return StringTable.GetString738();
        case SolreDorCode.EErrSlavesWithSameNameFound:
          return StringTable.GetString739();
        case SolreDorCode.EErrCopySlaveFailed:
          return StringTable.GetString740();
        case SolreDorCode.EErrSlavesWithSameStationAliasAddressFound:
          return StringTable.GetString741();
        // Shares GetString713 with the warning code. Example: both codes give the same GetName
        // text, but GetLogMsg yields EcLogMsgProtocolIsNotSupportedFromMaster here and
        // EcLogMsgWmbxProtocolIsNotSupported for the warning.
        case SolreDorCode.EErrProtocolIsNotSupportedFromMaster:
          return StringTable.GetString713();
        case SolreDorCode.EErrInvalidS2SInCylceFound:
          return StringTable.GetString742();
        case SolreDorCode.EErrParsingFileFailed:
          return StringTable.GetString743();
        // EErrNoSciEntryFoundInCache has a text but no ToLogMsg case, so its LogMsg is
        // EcLogMsgEmpty.
        case SolreDorCode.EErrNoSciEntryFoundInCache:
          return StringTable.GetString744();
        // The next four codes return inline literals rather than table strings. Each carries a
        // '{0}' placeholder, so the result is a format template rather than a finished message.
        // The two NoSyncUnit codes have no ToLogMsg case.
        case SolreDorCode.EErrNoOutputSyncUnit:
          return "Slave '{0}': no sync manager for output process data";
        case SolreDorCode.EErrNoInputSyncUnit:
          return "Slave '{0}': no sync manager for input process data";
        case SolreDorCode.EErrOutputSyncMgrOfFmmuNotFound:
          return "Slave '{0}': the output sync manager of an FMMU was not found";
        case SolreDorCode.EErrInputSyncMgrOfFmmuNotFound:
          return "Slave '{0}': the input sync manager of an FMMU was not found";
        // Any other value gets GetString172, which still passes through the replacements in
        // GetName.
        default:
          return StringTable.GetString172();
      }
    }

    /// <summary>
    /// Thin public extension over ToLogMsg. Its result does not depend on GetName, so a code can
    /// have a text but an empty LogMsg.
    /// </summary>
    public static LogMsg GetLogMsg(this SolreDorCode input)
    {
      return ToLogMsg(input);
    }

    /// <summary>
    /// Maps each listed code to one LogMsg. In a few places two codes share a target, as with the
    /// two sync manager cases at the end.
    /// </summary>
    private static LogMsg ToLogMsg(SolreDorCode c)
    {
      switch (c)
      {
        // No case exists for EDebug, the three EStat codes, EErrNoSciEntryFoundInCache or the two
        // NoSyncUnit codes; all of them reach the default.
        case SolreDorCode.EInfEniErrorsSolved:
          return LogMsg.EcLogMsgEniErrorsSolved;
        case SolreDorCode.EInfUnableToHandleOdObject:
          return LogMsg.EcLogMsgCoEOdObjectNotSupportedToCompleteAccess;
        case SolreDorCode.EInfDatatypeNotFound:
          return LogMsg.EcLogMsgDatatypeNotFound;
        case SolreDorCode.EInfDuplicateEsiDeviceFound:
          return LogMsg.EcLogMsgDuplicateDeviceWarning;
        case SolreDorCode.EWrnProcessingExtModuleFailed:
          return LogMsg.EcLogMsgProcessingExtModuleFailed;
        case SolreDorCode.EWrnAddingEsiFileFailed:
          return LogMsg.EcLogMsgAddingEsiFileFailed;
        case SolreDorCode.EWrnDeletingEsiFileFailed:
          return LogMsg.EcLogMsgDeletingEsiFileFailed;
        case SolreDorCode.EWrnExportingEsiFileFailed:
          return LogMsg.EcLogMsgExportingEsiFileFailed;
        case SolreDorCode.EWrnDuplicateOdObj:
          return LogMsg.EcLogMsgDuplicateOdObj;
        case SolreDorCode.EWrnAddingEsiReferenceFailed:
          return LogMsg.EcLogMsgAddingEsiReferenceFailed;
        case SolreDorCode.EWrnDcOversamplingNotSupported:
          return LogMsg.EcLogMsgCheckForDesignatedMasterId;
        case SolreDorCode.EWrnEsiDeviceGroupNotFound:
          return LogMsg.EcLogMsgEsiDeviceGroupNotFound;
        case SolreDorCode.EWrnParsingEsiFileFailed:
          return LogMsg.EcLogMsgParsingEsiFileFailed;
        case SolreDorCode.EWrnDuplicateEsiDeviceInEsiFound:
          return LogMsg.EcLogMsgDuplicatedEsiDevice;
        case SolreDorCode.EWrnEniImportCheckSettings:
          return LogMsg.EcLogMsgEniImportCheckSettings;
        case SolreDorCode.EWrnOdDatatypeIsNotDeclared:
          return LogMsg.EcLogMsgEniImportOdDatatypeNotDeclared;
        case SolreDorCode.EWrnOdBaseTypeNameIsNotDeclared:
          return LogMsg.EcLogMsgEniImportBaseTypeNameNotDeclared;
        case SolreDorCode.EWrnEniImportCheckSlaves:
          return LogMsg.EcLogMsgEniImportCheckSlaves;
        // EcLogMsgInSyncMgrNotDef is also the target of EErrInputSyncMgrOfFmmuNotFound, so the
        // LogMsg alone cannot tell those two codes apart.
        case SolreDorCode.EWrnInSyncMgrNotDef:
          return LogMsg.EcLogMsgInSyncMgrNotDef;
        case SolreDorCode.EWrnOutSyncMgrNotDef:
          return LogMsg.EcLogMsgOutSyncMgrNotDef;
        case SolreDorCode.EWrnParsingExtModuleFailed:
          return LogMsg.EcLogMsgExtModuleXmlParsingFailed;
        case SolreDorCode.EWrnMaxSyncManagerSize:
          return LogMsg.EcLogMsgMaxSmSize;
        case SolreDorCode.EWrnMinSyncManagerSize:
          return LogMsg.EcLogMsgMinSmSize;
        case SolreDorCode.EWrnDuplicatePdoEntry:
          return LogMsg.EcLogMsgDuplicateEntryFound;
        case SolreDorCode.EWrnProtocolIsNotSupportedFromMaster:
          return LogMsg.EcLogMsgWmbxProtocolIsNotSupported;
        case SolreDorCode.EWrnMboxStateChangeIsNotSupported:
          return LogMsg.EcLogMsgSlavesDoesNotSupportRestoreMboxStatusAndState;
        case SolreDorCode.EWrnVariableWithSameNameFound:
          return LogMsg.EcLogMsgVariableWithSameNameFound;
        case SolreDorCode.EWrnCrc32ContainsInvalidWhiteSpaces:
          return LogMsg.EcLogMsgIfFileContainsInvalidWhiteSpacesInCrc32;
        case SolreDorCode.EErrWritingEniFileFailed:
          return LogMsg.EcLogMsgExportingEniFileFailed;
        case SolreDorCode.EErrNoMailboxInSyncMgrConfigured:
          return LogMsg.EcLogMsgNoMailboxInSyncMgrConfigured;
        case SolreDorCode.EErrNoMailboxOutSyncMgrConfigured:
          return LogMsg.EcLogMsgNoMailboxOutSyncMgrConfigured;
        case SolreDorCode.EErrCreateAlignPdoUndefInSyncMgr:
          return LogMsg.EcLogMsgCreateAlignPdoUndefInSyncMgr;
        case SolreDorCode.EErrCreateAlignPdoUndefOutSyncMgr:
          return LogMsg.EcLogMsgCreateAlignPdoUndefOutSyncMgr;
        case SolreDorCode.EErrMailBoxInSyncMgrNotDef:
          return LogMsg.EcLogMsgMailBoxInSyncMgrNotDef;
        case SolreDorCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds:
          return LogMsg.EcLogMsgSyncMgrIdxOfFmmuIsOutOfBounds;
        case SolreDorCode.EErrInvalidSyncMgrConfig:
          return LogMsg.EcLogMsgInvalidSyncMgrConfig;
        case SolreDorCode.EErrProcessingXMLSchemaFailed:
          return LogMsg.EcLogMsgSchemaProcessingFailed;
        case SolreDorCode.EErrCompilingXMLSchemaFailed:
          return LogMsg.EcLogMsgSchemaCompilingFailed;
        case SolreDorCode.EErrReadingEsiFileFailed:
          return LogMsg.EcLogMsgReadingEsiFileFailed;
        case SolreDorCode.EErrLoadingEsiFileCacheFailed:
          return LogMsg.EcLogMsgLoadingEsiFileCacheFailed;
        case SolreDorCode.EErrReadingEsiDirectoryFailed:
          return LogMsg.EcLogMsgReadingEsiDirectoryFailed;
        case SolreDorCode.EErrEvalVersionExpired:
          return LogMsg.EcLogMsgEvalVersionExpired;
        case SolreDorCode.EErrRestrictedVersionWithoutEniExport:
          return LogMsg.EcLogMsgRestrictedVersionWithoutEniExport;
        case SolreDorCode.EErrOverlappingOffsets:
          return LogMsg.EcLogMsgOverlappingOffsets;
        case SolreDorCode.EErrMasterHasNoDcSupport:
          return LogMsg.EcLogMsgMasterDoesNotSupportDistributedClocks;
        case SolreDorCode.EErrParsingEniFileFailed:
          return LogMsg.EcLogMsgParsingEniFileFailed;
        case SolreDorCode.EErrLrwActivatedForSlaveOfGroup:
          return LogMsg.EcLogMsgLrwMappingUnused;
        // These cases are not in the same order as in NameToString, so match the two switches by
        // code name rather than by position.
        case SolreDorCode.EErrSlavesWithSameNameFound:
          return LogMsg.EcLogMsgSlavesWithSameNameFound;
        case SolreDorCode.EErrCopySlaveFailed:
          return LogMsg.EcLogMsgCopySlaveFailed;
        case SolreDorCode.EErrNoEsiEntryFoundInCache:
          return LogMsg.EcLogMsgNoEsiEntryFoundInCache;
        case SolreDorCode.EErrSlavesWithSamePhyAddressFound:
          return LogMsg.EcLogMsgSameSlaveAddressFound;
        case SolreDorCode.EErrVariableWithSameNameFound:
          return LogMsg.EcLogMsgVariableNameDuplicated;
        case SolreDorCode.EErrSlavesWithSameStationAliasAddressFound:
          return LogMsg.EcLogMsgSlavesWithSameStationAliasAddressFound;
        case SolreDorCode.EErrProtocolIsNotSupportedFromMaster:
          return LogMsg.EcLogMsgProtocolIsNotSupportedFromMaster;
        case SolreDorCode.EErrInvalidS2SInCylceFound:
          return LogMsg.EcLogMsgInvalidS2SInCylceFound;
        case SolreDorCode.EErrParsingFileFailed:
          return LogMsg.EcLogMsgParsingFileFailed;
        // These two codes reuse the LogMsg values of EWrnOutSyncMgrNotDef and EWrnInSyncMgrNotDef,
        // even though NameToString gives them their own literal texts.
        case SolreDorCode.EErrOutputSyncMgrOfFmmuNotFound:
          return LogMsg.EcLogMsgOutSyncMgrNotDef;
        case SolreDorCode.EErrInputSyncMgrOfFmmuNotFound:
          return LogMsg.EcLogMsgInSyncMgrNotDef;
        // Every unlisted code, and any enum value outside the listed members, yields EcLogMsgEmpty
        // rather than an exception.
        default:
          return LogMsg.EcLogMsgEmpty;
      }
    }
  }
}
