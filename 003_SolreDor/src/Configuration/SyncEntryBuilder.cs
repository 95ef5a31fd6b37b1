/*
 * Builds the init commands used to confirm a hot connect slave's identity, based on the
 * identification address in the slave's description. One case, the address 0x0134, produces two
 * commands: a fixed two-byte request to 0x0120 followed by a six-byte check at 0x0130 compared
 * under a mask. Every other address produces one two-byte command whose expected data is
 * IdentityValue. All commands use Adp 0, a count of 1, the master's retry setting and a validation
 * timeout of 5000.
 */
using System;
using System.Collections.Generic;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;

namespace Configuration
{
    /// <summary>
    /// Builds the init commands that identify a hot connect slave.
    /// </summary>
    internal class SyncEntryBuilder : HcIdentitySetting
    {
        #region Properties
        public List<InitCmdData> Entries { get; private set; }
        #endregion Properties

        #region Methods
        public SyncEntryBuilder(DcConfig aConfig)
            : base(aConfig)
        {
            Entries = new List<InitCmdData>();
        }

        public void BuildEntries()
        {
            // Cleared first so repeated calls replace the commands instead of appending to them.
            Entries.Clear();
            UInt16 identificationAdo = Config.Slave.Item.Description.IdentificationAdo;
            UInt32 retries = Config.Slave.Item.Context.Master.Retries;
            if (identificationAdo == 0x0134)
            {
                InitCmdData request = new InitCmdData();
                request.Transitions = new List<ResultCode>();
                request.Comment = StringTable.GetIdentityRequestComment();
                request.set_Mode(DisplayMode.Summary);
                request.Command = CodeSetFour.Value2;
                request.Adp = 0;
                request.Ado = 0x0120;
                request.Data = new byte[] { 0x21, 0x00 };
                request.DataLength = 2;
                request.Cnt = 1;
                request.Retries = retries;
                Entries.Add(request);

                InitCmdData check = new InitCmdData();
                check.Transitions = new List<ResultCode>();
                check.Comment = StringTable.GetIdentityCheckComment();
                check.Command = CodeSetFour.Value1;
                check.Adp = 0;
                check.Ado = 0x0130;
                check.DataLength = 6;
                check.Cnt = 1;
                check.Retries = retries;
                CommandData checkValidate = new CommandData();
                checkValidate.Data = new byte[]
                {
                    0x21, 0x00, 0x00, 0x00, (byte)IdentityValue, (byte)(IdentityValue >> 8)
                };
                checkValidate.DataMask = new byte[] { 0x2F, 0x00, 0x00, 0x00, 0xFF, 0xFF };
                checkValidate.set_Timeout(5000);
                check.Validate = checkValidate;
                Entries.Add(check);
                // The two-command sequence for this address replaces the single command below.
                return;
            }
            InitCmdData read = new InitCmdData();
            read.Transitions = new List<ResultCode>();
            read.Comment = StringTable.GetIdentityCheckComment();
            read.set_Mode(DisplayMode.Summary);
            read.Command = CodeSetFour.Value1;
            read.Adp = 0;
            read.Ado = (UInt32)identificationAdo;
            read.DataLength = 2;
            read.Cnt = 1;
            read.Retries = retries;
            CommandData readValidate = new CommandData();
            // Expected data is IdentityValue low byte first, matching the two-byte DataLength.
            readValidate.Data = new byte[] { (byte)IdentityValue, (byte)(IdentityValue >> 8) };
            readValidate.set_Timeout(5000);
            read.Validate = readValidate;
            Entries.Add(read);
        }
        #endregion Methods
    }
}
