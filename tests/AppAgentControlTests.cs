using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AppAgent_Control;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>The AppAgent control program (001) driven through frm_Main as its start creates it.</summary>
    public class AppAgentControlTests : IDisposable
    {
        readonly frm_Main form;
        readonly Dialogs dialogs = new Dialogs();
        readonly ConsoleCapture console = new ConsoleCapture();

        public AppAgentControlTests()
        {
            Environment.SetEnvironmentVariable("APS168_CARDS", "0:24:1001:1000,1:99,2:20:7");
            form = new frm_Main();
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
            console.Dispose();
            dialogs.Dispose();
            Environment.SetEnvironmentVariable("APS168_CARDS", null);
        }

        T Get<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        void Click(string button) => Get<Button>(button).PerformClick();

        void DoubleClickAppAgentLabel(string password)
        {
            dialogs.Answer = password;
            typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Get<Label>("lb_AppAgent"), new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });
        }

        string[] CardCalls(string call) => console.Lines.Where(l => l.StartsWith("APS168: " + call + "(")).ToArray();

        [Fact]
        public void Initial_lists_the_supported_cards_and_reads_the_first_boards_versions()
        {
            Click("btn_Initial");

            Assert.Equal(new[] { "0", "2" }, Get<ComboBox>("cbbox_BoardID").Items.Cast<string>());
            Assert.Equal(new[] { "Card ID: 0 initial done!", "Card ID: 2 initial done!" }, dialogs.Messages);
            Assert.Equal("1001", Get<TextBox>("tbox_AppAgentVer").Text);
            Assert.Equal("1000", Get<TextBox>("tbox_BackupKerVer").Text);
            Assert.True(Get<GroupBox>("grp_BoardId").Enabled);
            Assert.Contains("busNo=0x80000000", CardCalls("APS_initial").Single());
        }

        [Fact]
        public void Initial_branches_dip_switch_bus_no_supported_card_and_second_initial()
        {
            Environment.SetEnvironmentVariable("APS168_CARDS", "1:99");
            Get<RadioButton>("rdiobtn_DipSwitch").Checked = true;
            Click("btn_Initial");
            Assert.Contains("busNo=0x80000001", CardCalls("APS_initial").Single());
            Assert.Equal(new[] { "Board Id search error !" }, dialogs.Messages);
            Assert.False(Get<GroupBox>("grp_BoardId").Enabled);
            Assert.Single(CardCalls("APS_close"));

            Environment.SetEnvironmentVariable("APS168_CARDS", "3:26:5:6");
            Click("btn_Initial");
            Click("btn_Initial");
            Assert.Equal(new[] { "Board Id search error !", "Card ID: 3 initial done!", "APS has initialized!!" }, dialogs.Messages);
            Assert.Equal(2, CardCalls("APS_initial").Length);
        }

        [Fact]
        public void Picking_a_board_shows_its_versions_and_a_failed_read_shows_FAILED_with_the_code()
        {
            Click("btn_Initial");
            dialogs.Messages.Clear();

            Get<ComboBox>("cbbox_BoardID").SelectedIndex = 1;

            Assert.Equal("7", Get<TextBox>("tbox_AppAgentVer").Text);
            Assert.Equal("FAILED", Get<TextBox>("tbox_BackupKerVer").Text);
            Assert.Equal(new[] { "Get backup kernel version failed: -3" }, dialogs.Messages);
        }

        [Fact]
        public void User_mode_run_default_sends_the_preliminary_command_then_the_command_and_finishes()
        {
            Click("btn_Initial");
            Get<RadioButton>("rdiobtn_RunDefault").Checked = true;

            Click("btn_CmdSend");

            Assert.Equal(new[] { "APS168: APSI_833x_appagent_control(0, 3) -> 0", "APS168: APSI_833x_appagent_control(0, 1) -> 0" }, CardCalls("APSI_833x_appagent_control"));
            Assert.Equal(new[] { "APS168: APSI_833x_appagent_echo(0, 3, value=1) -> 0", "APS168: APSI_833x_appagent_echo(0, 1, value=1) -> 0" }, CardCalls("APSI_833x_appagent_echo"));
            Assert.Equal(100, Get<ProgressBar>("pgbar_process").Value);
            Assert.Equal("Done", Get<Label>("lb_Process").Text);
            Assert.True(Get<Button>("btn_CmdSend").Enabled);
        }

        [Fact]
        public void Engineer_mode_password_shows_the_extra_commands_and_reboot_is_sent_without_echo()
        {
            Click("btn_Initial");
            DoubleClickAppAgentLabel("89593343");
            Assert.True(Get<RadioButton>("rdiobtn_Reboot").Visible && Get<RadioButton>("rdiobtn_KillProcess").Enabled && Get<RadioButton>("rdiobtn_LoadDefault").Visible);
            Get<RadioButton>("rdiobtn_Reboot").Checked = true;

            Click("btn_CmdSend");

            Assert.Equal(new[] { "APS168: APSI_833x_appagent_control(0, 4) -> 0" }, CardCalls("APSI_833x_appagent_control"));
            Assert.Empty(CardCalls("APSI_833x_appagent_echo"));
            Assert.Equal("Done", Get<Label>("lb_Process").Text);

            DoubleClickAppAgentLabel("123");
            Assert.False(Get<RadioButton>("rdiobtn_Reboot").Visible || Get<RadioButton>("rdiobtn_KillProcess").Visible || Get<RadioButton>("rdiobtn_LoadDefault").Enabled);
        }

        [Fact]
        public void User_mode_refuses_an_engineer_command()
        {
            Click("btn_Initial");
            DoubleClickAppAgentLabel("89593343");
            Get<RadioButton>("rdiobtn_KillProcess").Checked = true;
            DoubleClickAppAgentLabel("");
            dialogs.Messages.Clear();

            Click("btn_CmdSend");

            Assert.Equal(new[] { "Command out of range!!" }, dialogs.Messages);
            Assert.Empty(CardCalls("APSI_833x_appagent_control"));
            Assert.True(Get<Button>("btn_CmdSend").Enabled && Get<GroupBox>("grp_ControlFunction").Enabled);
        }

        [Fact]
        public void Close_releases_the_driver_only_when_initialized_and_resets_the_form()
        {
            Click("btn_close");
            Assert.Empty(CardCalls("APS_close"));

            Click("btn_Initial");
            Click("btn_close");

            Assert.Single(CardCalls("APS_close"));
            Assert.Empty(Get<ComboBox>("cbbox_BoardID").Items);
            Assert.Equal("", Get<TextBox>("tbox_AppAgentVer").Text);
            Assert.False(Get<GroupBox>("grp_BoardId").Enabled);
            Assert.True(Get<RadioButton>("rdiobtn_System").Checked);

            form.Close();
            Assert.Single(CardCalls("APS_close"));
        }

        [Fact]
        public void Form_closing_releases_the_driver_when_initialized()
        {
            Click("btn_Initial");
            form.Close();
            Assert.Single(CardCalls("APS_close"));
        }
    }
}
