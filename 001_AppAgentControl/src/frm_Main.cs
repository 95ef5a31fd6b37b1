/*
 * Drives the board driver through a single form. Initial opens the driver, scans the returned card
 * bitmask for supported cards and fills the board list. Picking a board reads its two version
 * numbers. Command Execute maps the checked radio button's position to a command byte and hands it
 * to the user-mode or engineer-mode sender. Both senders block the UI thread with one-second
 * sleeps, pumping messages and advancing the progress bar, then poll the card's echo until it
 * reports finish or the counter reaches its limit. Close and form closing release the driver, but
 * only while _isInitial is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AppAgent_Control
{
    public partial class frm_Main : Form
    {
        /// <summary>
        /// True only between a successful Initial (at least one supported card found) and Close. It
        /// gates the driver release in Close and FormClosing, and blocks a second Initial.
        /// </summary>
        private bool _isInitial; 
        /// <summary>
        /// Compared with the number parsed from the input box when the AppAgent label is
        /// double-clicked. A match turns engineer mode on.
        /// </summary>
        private readonly uint PWD = 89593343;
        /// <summary>
        /// Each wait loop sleeps 1000 ms per pass, so this counts seconds. It sets both the fixed
        /// wait (10 or 6 passes) and the echo polling limit of AGENT_CYCLE_TIME * 2.
        /// </summary>
        private readonly byte AGENT_CYCLE_TIME = 5;
        /// <summary>
        /// Card index used by every per-card driver call. It is set only when the board combo box
        /// selection changes.
        /// </summary>
        private int _boardID;
        /// <summary>
        /// The order of entries defines the command byte: the index of the checked button is sent
        /// as-is, so reordering the Add calls changes which command the card receives.
        /// </summary>
        private List<RadioButton> _lstControlFunction; // RadioButton

        // Flag
        private bool _isEngineerMode;
        private bool _isSending;

        public frm_Main()
        {
            InitializeComponent();

            _isInitial = false;
            _isEngineerMode = false;
            _boardID = 0;
            
            // Indices 0 to 4: run backup, run default, load default, kill process, reboot. User
            // mode accepts only 0 and 1.
            _lstControlFunction = new List<RadioButton>();
            _lstControlFunction.Add(rdiobtn_RunBackup);
            _lstControlFunction.Add(rdiobtn_RunDefault);
            _lstControlFunction.Add(rdiobtn_LoadDefault);
            _lstControlFunction.Add(rdiobtn_KillProcess);
            _lstControlFunction.Add(rdiobtn_Reboot);

            // Board selection and the command panel stay disabled until Initial finds a supported
            // card.
            grp_BoardId.Enabled = false;
            splitCtn_Main.Panel2.Enabled = false;
            rdiobtn_System.Checked = true;

            // The three engineer-only commands start hidden and disabled. The double-click
            // password handler is the only place that shows them.
            rdiobtn_LoadDefault.Enabled = false;
            rdiobtn_LoadDefault.Visible = false;
            rdiobtn_KillProcess.Enabled = false;
            rdiobtn_KillProcess.Visible = false;
            rdiobtn_Reboot.Enabled = false;
            rdiobtn_Reboot.Visible = false;

        }

        // Form Event
        private void frm_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_isSending)
            {
                e.Cancel = true;
                return;
            }
            // APS_close is called only if APS_initial succeeded and a supported card was found.
            if (_isInitial)
            {
                try
                {
                    APS168_W32.APS168.APS_close();       // Release APS resource.
                    
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Function Failed");
                }
            }
        }

        /// <summary>
        /// Runs APS_initial once, then registers each bit set in CardNum whose card name is one of
        /// the accepted codes. If none qualify, _isInitial stays false and the panels stay
        /// disabled.
        /// </summary>
        private void btn_Initial_Click(object sender, EventArgs e)
        {
            int CardNum = 0;
            // The low bit is set when DIP switch is chosen (0x80000001), and clear for System. The
            // driver receives this value cast to int.
            uint MinBus = 0x80000000;
            int status = 0, CardValset = 0, CardID;
            int CardName = 0;

            try
            {
                if (!_isInitial)
                {
                    if (rdiobtn_DipSwitch.Checked)
                    {
                        MinBus = 0x80000001;
                    }
                    status = APS168_W32.APS168.APS_initial(ref CardNum, (int)MinBus);      // API initial
                }
                else
                {
                    MessageBox.Show("APS has initialized!!");
                    return;
                }
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Function Failed");
                return;
            }


            // A nonzero status means APS_initial failed. Nothing is enabled and the combo box
            // stays empty.
            if (status != 0)
            {
                MessageBox.Show("Initial fail");
                return;
            }
            else
            {
                // CardNum is a bitmask of up to 16 cards. For example, CardNum = 5 (binary 101)
                // makes cards 0 and 2 candidates.
                for (CardID = 0; CardID < 16; CardID++)
                {
                    if (((CardNum >> CardID) & 1) == 1)
                    {
                        try
                        {
                            status = APS168_W32.APS168.APS_get_card_name(CardID, ref CardName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString(), "Function Failed");
                            return;
                        }
                        
                        // Only these card-name codes are added to the list, and each one triggers
                        // its own message box.
                        switch (CardName)
                        {
                            case 20:
                            case 24:
                            case 25:
                            case 26:
                                cbbox_BoardID.Items.Add(CardID.ToString());
                                MessageBox.Show("Card ID: " + CardID.ToString() + " initial done!", "Message"); // show message box
                                break;

                            // Here continue applies to the for loop, so an unsupported card is
                            // skipped without being listed.
                            default:
                                continue;
                        }
                    }
                }

                // _isInitial stays false in this case, so Close and FormClosing will not call
                // APS_close; the driver is closed here instead.
                if (cbbox_BoardID.Items.Count == 0)
                {
                    MessageBox.Show("Board Id search error !");
                    try
                    {
                        APS168_W32.APS168.APS_close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString(), "Function Failed");
                    }
                    return;
                }

                _isInitial = true;
                grp_BoardId.Enabled = true;
                grp_manualID.Enabled = false;
                splitCtn_Main.Panel2.Enabled = true;
                _lstControlFunction[0].Checked = true;
                // Selecting index 0 raises SelectedIndexChanged, which sets _boardID and reads the
                // versions. That is why it comes last, after the panels are enabled.
                cbbox_BoardID.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Does nothing unless initialized. Otherwise it closes the driver, then resets the UI to
        /// its pre-Initial state even if APS_close threw.
        /// </summary>
        private void btn_close_Click(object sender, EventArgs e)
        {
            if (_isInitial)
            {
                
                try
                {
                    
                    APS168_W32.APS168.APS_close();//close APS
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Function Failed");
                }
                

                _isInitial = false;
                grp_BoardId.Enabled = false;
                grp_manualID.Enabled = true;
                tbox_AppAgentVer.Text = "";
                tbox_BackupKerVer.Text = "";
                pgbar_process.Value = 0;
                splitCtn_Main.Panel2.Enabled = false;
                rdiobtn_System.Checked = true;
                cbbox_BoardID.Items.Clear();
            }
        }

        /// <summary>
        /// Locks the command controls, resolves the checked button's index, then dispatches by
        /// mode. Initial, Close, Send and the function group are unlocked again afterwards.
        /// </summary>
        private void btn_CmdSend_Click(object sender, EventArgs e)
        {
            byte cntControlFunction = 0;
            //controlfunction byte
            pgbar_process.Value = 0;
            // The senders call Application.DoEvents, which can process clicks. Disabling these
            // controls keeps a second command or a driver close from starting mid-wait.
            btn_CmdSend.Enabled = false;
            grp_ControlFunction.Enabled = false;

            btn_Initial.Enabled = false;
            btn_close.Enabled = false;
            _isSending = true;

            // The first checked button wins. If none is checked, the index stays 0 (run backup).
            for (int i = 0; i < _lstControlFunction.Count; i++)
            {
                if (_lstControlFunction[i].Checked)
                {
                    cntControlFunction = (byte)i;
                    break;
                }
            }

            if (_isEngineerMode)
            {
                CmdSend_EngineerMode(cntControlFunction);
            }
            else
            {
                CmdSend_UserMode(cntControlFunction);
            }

            btn_Initial.Enabled = true;
            btn_close.Enabled = true;
            btn_CmdSend.Enabled = true;
            grp_ControlFunction.Enabled = true;
            _isSending = false;
        }

        /// <summary>
        /// Reads both versions for the selected card into one shared ver variable. Each failure is
        /// reported on its own, so one failed read does not stop the other.
        /// </summary>
        private void cbbox_BoardID_SelectedIndexChanged(object sender, EventArgs e)
        {
            int retVal = 0;
           // The combo box holds card indices as strings, as added by Initial.
           _boardID = Convert.ToInt32(cbbox_BoardID.SelectedItem.ToString());
           uint ver = 0;
            try
            {
            
                // A return value of 0 means success. Any other value is shown to the user as the
                // failure code.
                retVal = APS168_W32.APS168.APSI_833x_get_appagent_version(_boardID, ref ver);
                if (retVal == 0)
                {
                    tbox_AppAgentVer.Text = ver.ToString();
                }
                else
                {
                    tbox_AppAgentVer.Text = "FAILED";
                    MessageBox.Show("Get AppAgent version failed: " + retVal.ToString());
                }

                retVal = APS168_W32.APS168.APSI_833x_get_backup_kernel_version(_boardID, ref ver);
                if (retVal == 0)
                {
                    tbox_BackupKerVer.Text = ver.ToString();
                }
                else
                {
                    tbox_BackupKerVer.Text = "FAILED";
                    MessageBox.Show("Get backup kernel version failed: " + retVal.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Function Failed");
            }

            

        }

        /// <summary>
        /// Prompts for a number. TryParse leaves pwd at 0 on bad input, which then falls into the
        /// else branch. So any wrong entry switches back to user mode and hides the extra commands.
        /// </summary>
        private void lb_AppAgent_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            uint pwd;
            uint.TryParse(FENVEVIA.UI.Forms.UIBox.InputBox("Password",
                                    "Please enter password", "123456789"), out pwd);

            if (pwd == PWD)
            {
                _isEngineerMode = true;
                rdiobtn_LoadDefault.Enabled = true;
                rdiobtn_LoadDefault.Visible = true;
                rdiobtn_KillProcess.Enabled = true;
                rdiobtn_KillProcess.Visible = true;
                rdiobtn_Reboot.Enabled = true;
                rdiobtn_Reboot.Visible = true;
            }
            else
            {
                _isEngineerMode = false;
                rdiobtn_LoadDefault.Enabled = false;
                rdiobtn_LoadDefault.Visible = false;
                rdiobtn_KillProcess.Enabled = false;
                rdiobtn_KillProcess.Visible = false;
                rdiobtn_Reboot.Enabled = false;
                rdiobtn_Reboot.Visible = false;
            }
        }

        /// <summary>
        /// Only indices 0 and 1 are allowed. It first sends control code 3 (the kill-process index)
        /// and waits for its echo, then sends Cmd and waits again. It returns early,
        /// before the label reads Done, if either send fails.
        /// </summary>
        private void CmdSend_UserMode(byte Cmd)
        {
            int retVal = 0;
            
            byte cntTime = 0;
            byte isFinish = 0;

            if (Cmd > 1)
            {
                MessageBox.Show("Command out of range!!");
                return;
            }

            try
            {

                // This preliminary command must complete, or time out, before the selected command
                // is sent.
                retVal = APS168_W32.APS168.APSI_833x_appagent_control(_boardID, 3);
                if (retVal == 0)
                {
                    lb_Process.Text = "Executing";
                    // Ten one-second passes at 5% each bring the bar to 50% before echo polling
                    // starts.
                    for (cntTime = 0; cntTime < AGENT_CYCLE_TIME * 2; cntTime++)    // Estimated echo time : 2xAGENT_CYCLE_TIME seconds
                    {
                        pgbar_process.Increment(5);
                        // Keeps the form repainting while the UI thread sleeps.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }

                }
                else
                {
                    MessageBox.Show("Command send failed: " + retVal.ToString());
                    return;

                }
                //check for echo
                cntTime = 0;
                do
                {
                    // Polls the echo for code 3. isFinish == 1 ends the loop. Otherwise cntTime
                    // counts up toward the limit of AGENT_CYCLE_TIME * 2.
                    retVal = APS168_W32.APS168.APSI_833x_appagent_echo(_boardID, 3, ref isFinish);
                    
                    if(isFinish == 1)   //Execute finish
                    {
                        break;
                    }
                    else
                    {
                        if (cntTime >= (AGENT_CYCLE_TIME * 2))
                        {
                            MessageBox.Show("Echo timeout");
                            break;
                        }
                        cntTime++;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }
                } while (isFinish == 0);// End echo check

                // The return value of the echo poll is overwritten here; only isFinish decided the
                // loop.
                retVal = APS168_W32.APS168.APSI_833x_appagent_control(_boardID, Cmd);
                
                if (retVal == 0)
                {
                    lb_Process.Text = "Executing";
                    // Six passes at 7% add 42%, taking the bar from 50% to 92%. A finished echo
                    // then sets it to 100.
                    for (cntTime = 0; cntTime < AGENT_CYCLE_TIME + 1; cntTime++) // Estimated echo time : AGENT_CYCLE_TIME seconds
                    {
                        pgbar_process.Increment(7);
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                else
                {
                    MessageBox.Show("Command send failed: " + retVal.ToString());
                    return;
                }

                //check for echo
                do
                {

                    // isFinish keeps its value from the previous echo loop until this call writes
                    // it.
                    retVal = APS168_W32.APS168.APSI_833x_appagent_echo(_boardID, Cmd, ref isFinish);
                    if (isFinish == 1)   //Execute finish
                    {
            
                        pgbar_process.Value = 100;
                        break;
                    }
                    else
                    {
                        if (cntTime >= (AGENT_CYCLE_TIME * 2))
                        {
                            MessageBox.Show("Echo timeout");
                            break;
                        }
                        cntTime++;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }

                } while (isFinish == 0);// End echo check

                // Brief pause so 100% is visible before the label reads Done and the controls
                // return.
                System.Threading.Thread.Sleep(500);
                lb_Process.Text = "Done";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Function Failed");
            }
        }

        /// <summary>
        /// Sends Cmd directly, with no preliminary command. Any of the five indices is accepted.
        /// </summary>
        private void CmdSend_EngineerMode(byte Cmd)
        {
            int retVal = 0;
          
            byte cntTime = 0;
            byte isFinish = 0;

            try
            {
                retVal = APS168_W32.APS168.APSI_833x_appagent_control(_boardID, Cmd);

                if (retVal == 0)
                {
                    lb_Process.Text = "Executing";
                    // Six passes at 15% would total 90%. ProgressBar.Increment stops at Maximum
                    // (default 100).
                    for (cntTime = 0; cntTime < AGENT_CYCLE_TIME + 1; cntTime++) // Estimated echo time : AGENT_CYCLE_TIME seconds
                    {
                        pgbar_process.Increment(15);
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                else
                {
                    MessageBox.Show("Command send failed: " + retVal.ToString());
                    return;
                }

                //check for echo
                do
                {
                    // Indices 0 to 3 are polled for an echo. For index 4 (reboot) no echo is
                    // requested and completion is assumed.
                    if (Cmd < 4)
                    {
                        retVal = APS168_W32.APS168.APSI_833x_appagent_echo(_boardID, Cmd, ref isFinish);
                    }
                    else
                    {
                        isFinish = 1;//force finish
                    }

                    if (isFinish == 1)   //Execute finish
                    {
                        pgbar_process.Value = 100;
                        break;
                    }
                    else
                    {
                        if (cntTime >= (AGENT_CYCLE_TIME * 2))
                        {
                            MessageBox.Show("Echo timeout");
                            break;
                        }
                        cntTime++;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                    }

                } while (isFinish == 0);// End echo check

                System.Threading.Thread.Sleep(500);
                lb_Process.Text = "Done";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Function Failed");
            }
        }
    }
}
