/*
文件说明：
    轴控运动基本样例
*/
using System;
using APS168_W64; //APS Library

namespace basic_sample
{
    class Class_Motion
    {   //等DONE与出现ALM等不相干异常代码例
        public static int check_motion_done_example(int Axis_ID , ref int Stop_Code)
        {
            int temporary_axis_no = Axis_ID;
            int StopCode_last_time = 0;
            int motion_done = (APS168.APS_motion_status(temporary_axis_no) >> 5) & 1;
            APS168.APS_get_stop_code(Axis_ID, ref Stop_Code);
            if (motion_done == 1)
            {
                if (((APS168.APS_motion_status(temporary_axis_no) >> 16) & 1) == 1)
                {
                    APS168.APS_get_stop_code(temporary_axis_no, ref StopCode_last_time);
                    return -1;                    
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 0;
            }
        }
        //Example of home move.
         public static void home_move_example(int Axis_ID)
        {
            int temporary_axis_no = Axis_ID;
            APS168.APS_set_axis_param(temporary_axis_no, (int)AXT_PRA.PRA_HOME_MODE, 0);
            APS168.APS_set_axis_param(temporary_axis_no, (int)AXT_PRA.PRA_HOME_DIR, 1);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_HOME_CURVE, 0.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_HOME_VM, 1000000.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_HOME_ACC, 100000.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_HOME_VO, 50000.0);
            APS168.APS_set_axis_param(temporary_axis_no, (int)AXT_PRA.PRA_HOME_EZA, 0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_HOME_SHIFT, 0.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.SWAP_LMT, 0.0);
       
            if (((APS168.APS_motion_io_status(temporary_axis_no) >> 7) & 1) == 0)
            { 
                APS168.APS_set_servo_on(temporary_axis_no, 1);
                System.Threading.Thread.Sleep(500);
            }   
              APS168.APS_home_move(temporary_axis_no);

           }
        //Example of velocity motion.
         public static void velocity_move_example(int Axis_ID) 
         {
            int temporary_axis_no =Axis_ID ;
            int dir = 0;//0:positive, 1:negative
            double velocity = 1000.0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();
            
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.PRA_ACC, 10000.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(temporary_axis_no, (int)AXT_PRA.ASF_T, 10000.0);
            if (((APS168.APS_motion_io_status(temporary_axis_no) >> 7) & 1) == 0)
            { 
                APS168.APS_set_servo_on(temporary_axis_no, 1);
                System.Threading.Thread.Sleep(500);
            }
            //Use default start code PRA_SSTA 
            APS168.APS_vel(temporary_axis_no, dir, velocity, ref Out);
         }
        //Example of basic jog motion.
         public static void jog_move_continuous_mode_example(int Axis_ID)
         {
            APS168.APS_set_axis_param(Axis_ID, (int)AXT_PRA.PRA_JG_MODE, 0);
            APS168.APS_set_axis_param(Axis_ID, (int)AXT_PRA.PRA_JG_DIR, 0);
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_JG_CURVE, 0.00);
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_JG_VM, 1000.0);//max=500kp
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_JG_ACC, 1000.0);//max=4000000kp / 2ms
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_JG_dv, 100.0);
            if (((APS168.APS_motion_io_status(Axis_ID) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID, 1);
                System.Threading.Thread.Sleep(500);
            }
            //Use default start code PRA_JG_START 
            APS168.APS_jog_start(Axis_ID, 0);//Positive direction
            APS168.APS_jog_start(Axis_ID, 1);//Negative direction
         }
        //Example of basic point-to-point motion.
         public static void p2p_example(int Axis_ID)
         {
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.ASF_T, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_PTP_FA, 1000.0);

            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();
            double distance = 1000.0;
            int dir = 1; //0:positive, 1:negative ,2:auto
            if ( ((APS168.APS_motion_io_status(Axis_ID) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID, 1);
                System.Threading.Thread.Sleep(500);
            }
            //Use default start code PRA_PTP_START 
            APS168.APS_ptp(Axis_ID, dir, distance,ref Out);
         }
        //Example of deceleration_stop motion.
         public static void deceleration_stop_example(int Axis_ID)
         {
            APS168.APS_set_axis_param_f(Axis_ID, (int)AXT_PRA.PRA_ACC, 10000.0);
            APS168.APS_stop_move(Axis_ID);//deceleration stop
         }
        //Example of emergency_stop motion.
         public static void emg_stop_example(int Axis_ID)
         {

             APS168.APS_emg_stop(Axis_ID);//emergence stop
         }

        //Example of 2D linear  interpolation motion.
         public static void interpolation_2D_line_example(int[] Axis_ID_Array )
         {

            double[] Maps = new double[] { 1000.0, 2000.0 };
            double Angle=0.0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();

            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_T, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.PRA_PTP_FA, 1000.0);

            int AxisStatus = APS168.APS_motion_io_status(Axis_ID_Array[0]);
            if (((APS168.APS_motion_io_status(Axis_ID_Array[0]) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID_Array[0], 1);
                System.Threading.Thread.Sleep(500);
            }
            if (((APS168.APS_motion_io_status(Axis_ID_Array[1]) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID_Array[1], 1);
                System.Threading.Thread.Sleep(500);
            }

            APS168.APS_line(2, Axis_ID_Array, 1, Maps, ref Angle, ref Out);//abs dir
         }
        //Example of 2D arc interpolation motion.
         public static void interpolation_2D_arc_example(int[] Axis_ID_Array)
         {

            double[] Center = new double[] { 1000.0, 0.0 };
            double Angle = 0.5 * 3.14159265;
            double SangleOut=0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();


            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_T, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.PRA_PTP_FA, 1000.0);
            if (((APS168.APS_motion_io_status(Axis_ID_Array[0]) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID_Array[0], 1);
                System.Threading.Thread.Sleep(500);
            }
            if (((APS168.APS_motion_io_status(Axis_ID_Array[1]) >> 7) & 1) == 0)
            { //ckeck servo on
                APS168.APS_set_servo_on(Axis_ID_Array[1], 1);
                System.Threading.Thread.Sleep(500);
            }
            APS168.APS_arc2_ca(Axis_ID_Array,1, Center, Angle, ref SangleOut, ref Out);//CCW
        }
        //Example of 3D arc interpolation motion.
         public static void interpolation_3D_arc_example(int[] Axis_ID_Array)
         {


            double[] Cen = new double[] { 1000.0, 1000.0, 0 };//centered
            double[] End = new double[] { 1000.0, 1000.0,  1000 * Math.Sqrt(2) };
            short dir = 0; //CW
            double Maped_angle = 0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();

            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_T, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.PRA_PTP_FA, 2000.0);
            int Axis_id;
            for (Axis_id = 0; Axis_id < 3; Axis_id++)
            {
                if (((APS168.APS_motion_io_status(Axis_ID_Array[Axis_id]) >> 7) & 1) == 0)
                { //ckeck servo on
                    APS168.APS_set_servo_on(Axis_ID_Array[Axis_id], 1);
                    System.Threading.Thread.Sleep(500);
                }
            }
            System.Threading.Thread.Sleep(500);
            APS168.APS_arc3_ce(Axis_ID_Array, 1, Cen, End, dir, ref Maped_angle, ref Out);
         }
        //Example of 3D helical  interpolation motion.
         public static void interpolation_3D_helical_example(int[] Axis_ID_Array)
         {


            double[] Center = new double[] { 1000.0, 1000.0, 0 };//centered
            double[] AbsNormal = new double[] { 0, 0, 1 };
            double Central_angle = 4 * 3.14159265; //CW
            double t_ff = 500;
            double shift = 200;
            double mappedangle=0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();


            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.SF_PARAM, 0.5);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_L, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.ASF_T, 10000.0);
            APS168.APS_set_axis_param_f(Axis_ID_Array[0], (int)AXT_PRA.PRA_PTP_FA, 2000.0);
            int Axis_id;
            for (Axis_id = 0; Axis_id < 3; Axis_id++)
            {
                if (((APS168.APS_motion_io_status(Axis_ID_Array[Axis_id]) >> 7) & 1) == 0)
                { //ckeck servo on
                    APS168.APS_set_servo_on(Axis_ID_Array[Axis_id], 1);
                    System.Threading.Thread.Sleep(500);
                }
            }
            System.Threading.Thread.Sleep(500);
            APS168.APS_spiral_ca(Axis_ID_Array, 1, Center, AbsNormal, Central_angle, t_ff, shift, ref mappedangle, ref Out);
        }

        //Example of 2D-contour motion.
        public static void contour_2D_example(int[] Axis_ID_Array)
        {
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();
            short axis_id;
            //  Line(X,Y),Arc(X,Y),Line(X,Y),Arc(X,Y)
            double Angle = 0;
            // line1 (X,Y),unit:pluse(kp)
            double[] LineMap01 = new double[] { 1000, 0, 0, 1000 };
            double[] LineMap02 = new double[] { 1000, 500, 0, 500 };
            double[] LineMap03 = new double[] { 1000, 1000, 0, 0 };
            double[] LineMap04 = new double[] { 0, 1000 };
            double[] LineMap05 = new double[] { 0, 500 };
            // end point (X,Y) of the second arc,unit:pluse(kp)
            double[] ArcCen1 = new double[] { 0, 0 };
            //********************X ,Y axis servo on***************
            for (axis_id = 0; axis_id < 2; axis_id++)
            {   APS168.APS_set_servo_on(Axis_ID_Array[axis_id], 1);
            }

            System.Threading.Thread.Sleep(500);
            //*****************contour start point******************
            APS168.APS_line_all(2, Axis_ID_Array, 0x3000, LineMap01, ref Angle, 0, 1000, 1000, 10000, 10000, 0, ref Out);
            APS168.APS_arc2_ce_all(Axis_ID_Array, 0x3000, LineMap02, LineMap03, 0, ref Angle, 1000, 1000, 1000, 10000, 10000, 0, ref Out);
            APS168.APS_line_all(2, Axis_ID_Array, 0x3000, LineMap04, ref Angle, 1000, 1000, 1000, 10000, 10000, 0, ref Out);
            APS168.APS_arc2_ce_all(Axis_ID_Array, 0x3000, LineMap05, ArcCen1, 0, ref Angle, 1000, 1000, 0, 10000, 10000, 0, ref Out);
           
        }

        //Example of "2D-contour" with "Position_Compensation" motion.
        public static void contour_2D_compensation_example(int[] Axis_ID_Array)
        {
            double ret = 0;
            uint mapmethod = 0;
            uint[] SamplingCounts = new uint[2] { 4, 4 };
            double[] LowerP_Limit = new double[2] { -100, -100 };
            double[] UpperP_Limit = new double[2] { 100, 100 };
            double[] Axis_1map = new double[20];
            double[] Axis_2map = new double[20];
            double[] cmd = new double[2] { -100,-40 };   //start point
            double cmd_vel = 10;

            //*****************axis on*******************
            for (int i = 0; i < 2; i++)
            {
                APS168.APS_set_servo_on(Axis_ID_Array[i], 1);
            }
            //*************set error_map,output_map***************
           
            for (int i = 1; i < 16; i++)
            {
                Axis_1map[i] = i;    // unit:pluse(kp)
                Axis_2map[i] = (15-i);    // unit:pluse(kp)
            }
            
            System.Threading.Thread.Sleep(500);
            ret = APS168.APS_set_2d_compensation_table(Axis_ID_Array, mapmethod, SamplingCounts, LowerP_Limit, UpperP_Limit, Axis_1map, Axis_2map);
            if (ret != (double)ErrorCode.ERR_NoError)
            {
                System.Windows.Forms.MessageBox.Show("Function Fail, " + "ErrorCode:  " + ret.ToString());
                return;
            }
            ret = APS168.APS_start_2d_compensation(Axis_ID_Array[0], 1);  //Each API in 2D Position Compensation Start with "_2d_compensation"
            if (ret != (double)ErrorCode.ERR_NoError)
            {
                System.Windows.Forms.MessageBox.Show("Function Fail, " + "ErrorCode:  " + ret.ToString());
                return;
            }
            ret = APS168.APS_absolute_linear_move_2d_compensation(Axis_ID_Array, cmd, cmd_vel);  // compensated motion
            if (ret != (double)ErrorCode.ERR_NoError)
            {
                System.Windows.Forms.MessageBox.Show("Function Fail, " + "ErrorCode:  " + ret.ToString());
            }
                   
        }


        //Example of basic point table motion.
        public static void point_table_2D_example(int Board_ID , int[] Axis_ID_Array)
       {
            int temporary_board_no = Board_ID;
            int temporary_card_no = 0;
            int card_exist = 2;
            APS168_W64.PTSTS sSTS;
            sSTS = new APS168_W64.PTSTS();
            APS168_W64.PTLINE sL2D;
            sL2D = new APS168_W64.PTLINE();
            APS168_W64.PTA2CA sC2C;
            sC2C = new APS168_W64.PTA2CA();
            int ext_ch = 0;
            int notch = 0;
            int befo = 1;
            int iRtn;

                 for (int i = 0; i < card_exist; i++)
                         {   
                        APS168.APS_set_servo_on(Axis_ID_Array[i], 1);
                        }
                        System.Threading.Thread.Sleep(500);

                    iRtn = APS168.APS_pt_disable(temporary_board_no, temporary_card_no);  // Disable PT before setting.
                    iRtn = APS168.APS_pt_enable(temporary_board_no, temporary_card_no, card_exist, Axis_ID_Array);  // Select Pt of Board index 0, Card index 0 and set as 2D
                    iRtn = APS168.APS_pt_set_absolute(temporary_board_no, temporary_card_no); //1:Absolute position command
                    iRtn = APS168.APS_pt_set_trans_buffered(temporary_board_no, temporary_card_no); // 2:Add only 1 command.
                    iRtn = APS168.APS_pt_set_acc(temporary_board_no, temporary_card_no, 10000); //Acc of nonbuffered motion, which will be modified according to last buffered motion(At first command movement, it's the parameter for the command) 
                    iRtn = APS168.APS_pt_set_dec(temporary_board_no, temporary_card_no, 10000); //Dec of nonbuffered motion, which will be modified according to next buffered motion(At last command movement, it's the parameter for the command) 
                    iRtn = APS168.APS_get_pt_status(temporary_board_no, temporary_card_no, ref sSTS);
                    if ((sSTS.BitSts & (1 << 1)) == 0)  //Is it not full? 
                              { 
                    iRtn = APS168.APS_pt_set_vm(temporary_board_no, temporary_card_no, 10000);//Vm of "Circular Arc" command
                    iRtn = APS168.APS_pt_set_ve(temporary_board_no, temporary_card_no, 5000); //Ve of "Circular Arc" command
                    iRtn = APS168.APS_pt_ext_set_do_ch(temporary_board_no, temporary_card_no, ext_ch, 0); //DO channel of "Circular Arc" command
                    sC2C.Center = new double[2] { 1000, 1000 }; // unit:pluse(kp)
                    sC2C.Angle = 3.14159265;
                    sC2C.Index = new byte[2] { 0, 1 };
                    iRtn = APS168.APS_pt_arc2_ca(temporary_board_no, temporary_card_no, ref sC2C, ref sSTS); //Add a "Circular Arc" command which center defined absolutely. 
                              }
                    iRtn = APS168.APS_get_pt_status(temporary_board_no, temporary_card_no, ref sSTS);
                              if ((sSTS.BitSts & (1 << 1)) == 0)  //Is it not full? 
                              { 
                    iRtn = APS168.APS_pt_set_vm(temporary_board_no, temporary_card_no, 12000);  //Vm of "STrait" command
                    iRtn = APS168.APS_pt_set_ve(temporary_board_no, temporary_card_no, 6000);  //Ve of "STrait" command
                    iRtn = APS168.APS_pt_ext_set_do_ch(temporary_board_no, temporary_card_no, ext_ch, befo);    //DO channel of "STrait" command
                    sL2D.Dim = 2;
                    sL2D.Pos = new double[6]; ;
                    iRtn = APS168.APS_pt_line(temporary_board_no, temporary_card_no, ref sL2D, ref sSTS);  //Add a "Trait" command which end point defined absolutely. 
                                }

                    iRtn = APS168.APS_get_pt_status(temporary_board_no, temporary_card_no, ref sSTS);
                  if ((sSTS.BitSts & (1 << 1)) == 0)  //Is it not full? 
                              { 
                    iRtn = APS168.APS_pt_set_vm(temporary_board_no, temporary_card_no, 10000);  //Vm of "Circular Arc" command
                    iRtn = APS168.APS_pt_set_ve(temporary_board_no, temporary_card_no, 5000);  //Ve of "Circular Arc" command
                    iRtn = APS168.APS_pt_ext_set_do_ch(temporary_board_no, temporary_card_no, ext_ch, notch); //DO channel of "Circular Arc" command
                    sC2C.Center = new double[2] { 1000, 1000 }; // unit:pluse(kp)
                    sC2C.Angle = 3.14159265;
                    sC2C.Index = new byte[2] { 0, 1 };
                    iRtn = APS168.APS_pt_arc2_ca(temporary_board_no, temporary_card_no, ref sC2C, ref sSTS); //Add a "Circular Arc" command which center defined absolutely.
                              }
                     iRtn = APS168.APS_get_pt_status(temporary_board_no, temporary_card_no, ref sSTS);
                     if ((sSTS.BitSts & (1 << 1)) == 0)  //Is it not full? 
                              { 
                    iRtn = APS168.APS_pt_set_vm(temporary_board_no, temporary_card_no, 12000);  //Vm of "STrait" command
                    iRtn = APS168.APS_pt_set_ve(temporary_board_no, temporary_card_no, 500);  //Ve of "STrait" command
                    iRtn = APS168.APS_pt_ext_set_do_ch(temporary_board_no, temporary_card_no, ext_ch, befo);    //DO channel of "STrait" command
                    sL2D.Dim = 2;
                    sL2D.Pos = new double[6]; ;
                    iRtn = APS168.APS_pt_line(temporary_board_no, temporary_card_no, ref sL2D, ref sSTS);  //Add a "Trait" command which end point defined absolutely. 
                                }

         
                    iRtn = APS168.APS_pt_start(temporary_board_no, temporary_card_no); // Start PT motion of Board index 0, Card index 0.
        }
        
        public static void gear_example(int[] Axis_ID_Array)
        {
            int Master = Axis_ID_Array[0];
            int Slave= Axis_ID_Array[1];
            int gear_sts = 0;
            APS168_W64.ASYNCALL Out;
            Out = new APS168_W64.ASYNCALL();
            
            //*****************axis on*******************
            for (int i = 0; i < 2; i++)
            {
                APS168.APS_set_servo_on(Axis_ID_Array[i], 1);
            }
            System.Threading.Thread.Sleep(500);

            //*****************start gear motion*******************
            APS168.APS_get_gear_status(Slave, ref gear_sts);

            if (gear_sts == 0){ 
            APS168.APS_set_axis_param(Slave, (int)AXT_PRA.PRA_GEAR_AXIS, Master);//The axis with the same board_id number is selected as the master while executing the gear function.
            APS168.APS_set_axis_param_f(Slave, (int)AXT_PRA.PRA_GEAR_MAX_VEL, 10000);//The maximum speed of the slave axis
            APS168.APS_set_axis_param_f(Slave, (int)AXT_PRA.PRA_GEAR_RATIO,2);// For the gear ratio between the slave axis and the master axis, for example: the master axis must move 2 pulses to make the slave axis move 1 pulse.
            APS168.APS_set_axis_param_f(Slave, (int)AXT_PRA.PRA_GEAR_ACC, 10000); //The gear acceleration of the slave axis
            APS168.APS_set_axis_param_f(Slave, (int)AXT_PRA.PRA_GEAR_JERK, 20000);//The jerk setting of the slave axis
            
            APS168.APS_start_gear(Slave, 1);
            }
            APS168.APS_ptp(Master, 1, 1000, ref Out);//Master axis works
            System.Threading.Thread.Sleep(1200);

              APS168.APS_start_gear(Slave, 0);

        }

        public static int interrupt_example(int Board_ID , int Axis_num)
        {
            int temporary_board_no = Board_ID;
            int handle , Motion_io;
            int axis_no = Axis_num;
            int int_Count = 12;  //define int_Count for interrupt count threade or time

            handle = APS168.APS_set_int_factor(temporary_board_no, axis_no, int_Count, 1);  //Set Int. Cause 
            APS168.APS_int_enable(temporary_board_no, 1);   // Int. Enable         
            Motion_io = APS168.APS_wait_single_int(handle, -1);  // Waiting for single Int. occured    
            if (Motion_io == 0) {                               //Get Int. Event 
                                 APS168.APS_reset_int(handle);
                                 }
            APS168.APS_set_int_factor(temporary_board_no, axis_no, int_Count, 0);  //Set Int. Cause
            APS168.APS_int_enable(temporary_board_no, 0);  // Int. Disable
            return Motion_io;
        }
   
        //Example of  a digital I/O module.
         public static void DIO_sample(int Board_ID)
         {
            int ini_dout_num = 24;  //24ch digital output
            int ini_din_num = 24;   //24ch digital input
            int write_output_all = 0;
            int read_input_all = 0;
            int[] dout = new int[ini_dout_num];
            int[] din = new int[ini_din_num];

            //digital out control

            //step1: read dout_All of D0~D23
            APS168.APS_read_d_output(Board_ID, 0, ref write_output_all);

            //step2: change dout values for D0~D23
            for (short i = 0; i < ini_dout_num; i++)
            {
                dout[i] = ((write_output_all >> i) & 1);
            }
            dout[0] = 1;
            dout[2] = 1;
            dout[4] = 1;

            //step3: write into dout_All of D0~D23
            write_output_all = 0;
            for (short i = 0; i < ini_dout_num; i++)
            {
                write_output_all |= (dout[i] << i);
            }
            APS168.APS_write_d_output(Board_ID, 0, write_output_all);

            //digital in control

            //read all din signals
            APS168.APS_read_d_input(Board_ID, 0, ref read_input_all);
            for (short i = 0; i < ini_din_num; i++)
            {
                din[i] = ((read_input_all >> i) & 1);
            }
        }

        //Example of an analog I/O module.
         public static void AIO_sample(int Board_ID)
         {

            int Aoutput_Ch = 0;
            double Aoutput_Value = 0.0;
            double Ainput_Value = 0.0;
            APS168.APS_read_a_input_value(Board_ID, Aoutput_Ch, ref Ainput_Value);

            Aoutput_Value = 1.5;
            APS168.APS_write_a_output_value(Board_ID, Aoutput_Ch, Aoutput_Value);

            APS168.APS_read_a_output_value(Board_ID, Aoutput_Ch, ref Aoutput_Value);
         }
    }
}
