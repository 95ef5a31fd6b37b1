// STAND-IN for the PCIe-833x card driver wrapper (APS168), a device that is not on this machine.
// It keeps the state that the programs read back and writes every call as one console line, so a
// run shows what reached the card. No motion is simulated beyond the command positions.
// Setting APS168_CARDS: comma-separated "id:cardNameCode[:appAgentVersion[:backupKernelVersion]]";
// a missing version makes that read answer an error. Default "0:24:1001:1000" (one supported card).
// Setting APS168_PT_BUFFER: point-table queue size per table (default 8).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace APS168_W64
{
    public enum ErrorCode
    {
        ERR_NoError = 0,
    }

    public enum AXT_PRA
    {
        PRA_HOME_MODE, PRA_HOME_DIR, PRA_HOME_CURVE, PRA_HOME_VM, PRA_HOME_ACC, PRA_HOME_VO,
        PRA_HOME_EZA, PRA_HOME_SHIFT, SWAP_LMT, PRA_ACC, SF_PARAM, ASF_L, ASF_T,
        PRA_JG_MODE, PRA_JG_DIR, PRA_JG_CURVE, PRA_JG_VM, PRA_JG_ACC, PRA_JG_dv, PRA_PTP_FA,
        PRA_GEAR_AXIS, PRA_GEAR_MAX_VEL, PRA_GEAR_RATIO, PRA_GEAR_ACC, PRA_GEAR_JERK,
    }

    public struct ASYNCALL
    {
    }

    public struct PTSTS
    {
        public ushort BitSts;
    }

    public struct PTLINE
    {
        public int Dim;
        public double[] Pos;
    }

    public struct PTA2CA
    {
        public byte[] Index;
        public double[] Center;
        public double Angle;
    }

    public class APS168
    {
        const int ErrNotInitialized = -1, ErrBoardNotFound = -2, ErrNoVersion = -3, ErrTimeout = -4;
        const int BitServoOn = 7, BitMotionDone = 5, BitAbnormalStop = 16, PtFullBit = 1;
        const int StopCodeEmergency = 4;

        class Card { public int NameCode; public uint? AppAgentVersion, BackupKernelVersion; public int? LastCommand;
            public int DigitalOutput, DigitalInput; public double AnalogIn; public Dictionary<int, double> AnalogOut = new Dictionary<int, double>(); public bool IntEnabled; }
        class Axis { public bool ServoOn, Moving, AbnormalStop, GearOn; public int StopCode; public double Position; public uint CompensationPoints; public bool CompensationOn;
            public Dictionary<int, double> Params = new Dictionary<int, double>(); }
        class PointTable { public int[] Axes = new int[0]; public bool Enabled, Absolute; public Queue<Action> Queue = new Queue<Action>(); }

        static Dictionary<int, Card> cards;
        static readonly Dictionary<int, Axis> axes = new Dictionary<int, Axis>();
        static readonly Dictionary<int, PointTable> tables = new Dictionary<int, PointTable>();
        static readonly Dictionary<int, (int board, int item, int factor)> interrupts = new Dictionary<int, (int, int, int)>();

        static int Log(int ret, string call, params object[] args)
        {
            Console.WriteLine("APS168: {0}({1}) -> {2}", call, string.Join(", ", args.Select(Show)), ret);
            return ret;
        }

        static string Show(object a) => a is Array arr ? "[" + string.Join(" ", arr.Cast<object>().Select(Show)) + "]"
            : Convert.ToString(a, CultureInfo.InvariantCulture);

        static int CheckBoard(int board) => cards == null ? ErrNotInitialized : cards.ContainsKey(board) ? 0 : ErrBoardNotFound;

        static Axis AxisOf(int axis)
        {
            if (!axes.TryGetValue(axis, out var a)) axes[axis] = a = new Axis();
            return a;
        }

        static PointTable TableOf(int board, int table)
        {
            int key = board * 16 + table;
            if (!tables.TryGetValue(key, out var t)) tables[key] = t = new PointTable();
            return t;
        }

        static int AxisCall(int axis, string call, Action<Axis> act, params object[] args) =>
            AxisRead(axis, call, a => { act(a); return null; }, args);

        // Runs a call on an axis; what the function returns is written as the value read.
        static int AxisRead(int axis, string call, Func<Axis, object> read, params object[] args)
        {
            int ret = cards == null ? ErrNotInitialized : 0;
            object value = ret == 0 ? read(AxisOf(axis)) : null;
            return Log(ret, call, new object[] { axis }.Concat(args).Concat(value == null ? new object[0] : new[] { "value=" + Show(value) }).ToArray());
        }

        static int BoardCall(int board, string call, Action<Card> act, params object[] args) =>
            BoardRead(board, call, c => { act(c); return null; }, args);

        static int BoardRead(int board, string call, Func<Card, object> read, params object[] args)
        {
            int ret = CheckBoard(board);
            object value = ret == 0 ? read(cards[board]) : null;
            return Log(ret, call, new object[] { board }.Concat(args).Concat(value == null ? new object[0] : new[] { "value=" + Show(value) }).ToArray());
        }

        // Sets the command position of an axis; slaves geared to it follow at their gear ratio.
        static void MoveTo(int axis, double position, bool keepMoving = false)
        {
            Axis a = AxisOf(axis);
            double delta = position - a.Position;
            a.Position = position;
            a.Moving = keepMoving;
            a.AbnormalStop = false;
            a.StopCode = 0;
            foreach (var slave in axes.Values.Where(s => s.GearOn && s.Params.TryGetValue((int)AXT_PRA.PRA_GEAR_AXIS, out var m) && (int)m == axis))
            {
                slave.Params.TryGetValue((int)AXT_PRA.PRA_GEAR_RATIO, out var ratio);
                slave.Position += ratio == 0 ? delta : delta / ratio;
            }
        }

        static void MoveAll(int[] axisIds, int dim, Func<int, double> target)
        {
            for (int i = 0; i < dim; i++) MoveTo(axisIds[i], target(i));
        }

        // Option bit 0 set: the coordinates are absolute; clear: relative to the command position.
        static double Coord(int axis, int option, double value) => (option & 1) == 1 ? value : AxisOf(axis).Position + value;

        // Rotates the first two axes around a centre by an angle (radians, counter-clockwise).
        static void Rotate(int[] axisIds, double cx, double cy, double angle)
        {
            double x = AxisOf(axisIds[0]).Position - cx, y = AxisOf(axisIds[1]).Position - cy;
            MoveTo(axisIds[0], cx + x * Math.Cos(angle) - y * Math.Sin(angle));
            MoveTo(axisIds[1], cy + x * Math.Sin(angle) + y * Math.Cos(angle));
        }

        static List<(int id, Card card)> ParseCards()
        {
            string setting = Environment.GetEnvironmentVariable("APS168_CARDS");
            if (string.IsNullOrWhiteSpace(setting)) setting = "0:24:1001:1000";
            var list = new List<(int, Card)>();
            foreach (string entry in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = entry.Trim().Split(':');
                list.Add((int.Parse(f[0]), new Card
                {
                    NameCode = int.Parse(f[1]),
                    AppAgentVersion = f.Length > 2 ? uint.Parse(f[2]) : (uint?)null,
                    BackupKernelVersion = f.Length > 3 ? uint.Parse(f[3]) : (uint?)null,
                }));
            }
            return list;
        }

        // ---- driver and cards ----
        public static int APS_initial(ref int cardNum, int busNo)
        {
            cards = ParseCards().ToDictionary(c => c.id, c => c.card);
            cardNum = cards.Keys.Aggregate(0, (mask, id) => mask | (1 << id));
            return Log(0, "APS_initial", "cardNum=" + cardNum, "busNo=0x" + busNo.ToString("X8"));
        }

        public static int APS_close()
        {
            int ret = cards == null ? ErrNotInitialized : 0;
            cards = null;
            axes.Clear();
            tables.Clear();
            interrupts.Clear();
            return Log(ret, "APS_close");
        }

        public static int APS_get_card_name(int cardId, ref int cardName)
        {
            int name = 0;
            int ret = BoardRead(cardId, "APS_get_card_name", c => name = c.NameCode);
            if (ret == 0) cardName = name;
            return ret;
        }

        // ---- AppAgent (PCIe-833x) ----
        public static int APSI_833x_get_appagent_version(int board, ref uint ver) => ReadVersion(board, c => c.AppAgentVersion, ref ver, "APSI_833x_get_appagent_version");

        public static int APSI_833x_get_backup_kernel_version(int board, ref uint ver) => ReadVersion(board, c => c.BackupKernelVersion, ref ver, "APSI_833x_get_backup_kernel_version");

        static int ReadVersion(int board, Func<Card, uint?> field, ref uint ver, string call)
        {
            int ret = CheckBoard(board);
            uint? value = ret == 0 ? field(cards[board]) : null;
            if (ret == 0 && value == null) ret = ErrNoVersion;
            if (ret == 0) ver = value.Value;
            return Log(ret, call, board, "ver=" + (ret == 0 ? ver.ToString() : "-"));
        }

        public static int APSI_833x_appagent_control(int board, int cmd) => BoardCall(board, "APSI_833x_appagent_control", c => c.LastCommand = cmd, cmd);

        // Reports finish only for the command last sent to that board.
        public static int APSI_833x_appagent_echo(int board, int cmd, ref byte isFinish)
        {
            byte finish = 0;
            int ret = BoardRead(board, "APSI_833x_appagent_echo", c => finish = (byte)(c.LastCommand == cmd ? 1 : 0), cmd);
            if (ret == 0) isFinish = finish;
            return ret;
        }

        // ---- axis status and parameters ----
        public static int APS_motion_status(int axis)
        {
            int status = 0;
            AxisRead(axis, "APS_motion_status", a => "0x" + (status = (a.Moving ? 0 : 1 << BitMotionDone) | (a.AbnormalStop ? 1 << BitAbnormalStop : 0)).ToString("X"));
            return status;
        }

        public static int APS_motion_io_status(int axis)
        {
            int status = 0;
            AxisRead(axis, "APS_motion_io_status", a => "0x" + (status = a.ServoOn ? 1 << BitServoOn : 0).ToString("X"));
            return status;
        }

        public static int APS_get_stop_code(int axis, ref int stopCode)
        {
            int code = 0;
            int ret = AxisRead(axis, "APS_get_stop_code", a => code = a.StopCode);
            if (ret == 0) stopCode = code;
            return ret;
        }

        public static int APS_set_axis_param(int axis, int param, int value) => AxisCall(axis, "APS_set_axis_param", a => a.Params[param] = value, (AXT_PRA)param, value);

        public static int APS_set_axis_param_f(int axis, int param, double value) => AxisCall(axis, "APS_set_axis_param_f", a => a.Params[param] = value, (AXT_PRA)param, value);

        public static int APS_set_servo_on(int axis, int on) => AxisCall(axis, "APS_set_servo_on", a => a.ServoOn = on != 0, on);

        // ---- single-axis motion ----
        public static int APS_home_move(int axis) => AxisCall(axis, "APS_home_move", a => MoveTo(axis, 0));

        public static int APS_vel(int axis, int dir, double velocity, ref ASYNCALL wait) => AxisCall(axis, "APS_vel", a => MoveTo(axis, a.Position, true), dir, velocity);

        public static int APS_jog_start(int axis, int dir) => AxisCall(axis, "APS_jog_start", a => MoveTo(axis, a.Position, true), dir);

        // Direction 0 moves by +distance, 1 by -distance, 2 goes to the position given.
        public static int APS_ptp(int axis, int dir, double distance, ref ASYNCALL wait) =>
            AxisCall(axis, "APS_ptp", a => MoveTo(axis, dir == 2 ? distance : a.Position + (dir == 1 ? -distance : distance)), dir, distance);

        public static int APS_stop_move(int axis) => AxisCall(axis, "APS_stop_move", a => a.Moving = false);

        public static int APS_emg_stop(int axis) => AxisCall(axis, "APS_emg_stop", a =>
        {
            a.Moving = false;
            a.AbnormalStop = true;
            a.StopCode = StopCodeEmergency;
        });

        // ---- interpolation ----
        public static int APS_line(int dim, int[] axisIds, int option, double[] position, ref double transPara, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_line", a => MoveAll(axisIds, dim, i => Coord(axisIds[i], option, position[i])), axisIds, option, position);

        public static int APS_line_all(int dim, int[] axisIds, int option, double[] position, ref double transPara, double vs, double vm, double ve, double acc, double dec, double sf, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_line_all", a => MoveAll(axisIds, dim, i => Coord(axisIds[i], option, position[i])), axisIds, option, position, vm);

        public static int APS_arc2_ca(int[] axisIds, int option, double[] center, double angle, ref double transPara, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_arc2_ca", a => Rotate(axisIds, Coord(axisIds[0], option, center[0]), Coord(axisIds[1], option, center[1]), angle), axisIds, option, center, angle);

        public static int APS_arc2_ce_all(int[] axisIds, int option, double[] center, double[] end, short dir, ref double transPara, double vs, double vm, double ve, double acc, double dec, double sf, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_arc2_ce_all", a => MoveAll(axisIds, 2, i => Coord(axisIds[i], option, end[i])), axisIds, option, center, end, dir);

        public static int APS_arc3_ce(int[] axisIds, int option, double[] center, double[] end, short dir, ref double transPara, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_arc3_ce", a => MoveAll(axisIds, 3, i => Coord(axisIds[i], option, end[i])), axisIds, option, center, end, dir);

        // Turns the first two axes around the centre and moves the third by the shift along the normal.
        public static int APS_spiral_ca(int[] axisIds, int option, double[] center, double[] normal, double angle, double deltaHeight, double shift, ref double transPara, ref ASYNCALL wait) =>
            AxisCall(axisIds[0], "APS_spiral_ca", a =>
            {
                Rotate(axisIds, Coord(axisIds[0], option, center[0]), Coord(axisIds[1], option, center[1]), angle);
                MoveTo(axisIds[2], AxisOf(axisIds[2]).Position + shift * normal[2]);
            }, axisIds, option, center, normal, angle, shift);

        // ---- 2-D position compensation ----
        public static int APS_set_2d_compensation_table(int[] axisIds, uint method, uint[] samplingCounts, double[] lower, double[] upper, double[] map1, double[] map2) =>
            AxisCall(axisIds[0], "APS_set_2d_compensation_table", a => a.CompensationPoints = samplingCounts[0] * samplingCounts[1], axisIds, method, samplingCounts, lower, upper);

        public static int APS_start_2d_compensation(int axis, int enable) => AxisCall(axis, "APS_start_2d_compensation", a => a.CompensationOn = enable != 0, enable);

        public static int APS_absolute_linear_move_2d_compensation(int[] axisIds, double[] position, double velocity) =>
            AxisCall(axisIds[0], "APS_absolute_linear_move_2d_compensation", a => MoveAll(axisIds, 2, i => position[i]), axisIds, position, velocity);

        // ---- point table ----
        static int PtCall(int board, int table, string call, Action<PointTable> act, params object[] args)
        {
            int ret = CheckBoard(board);
            if (ret == 0) act(TableOf(board, table));
            return Log(ret, call, new object[] { board, table }.Concat(args).ToArray());
        }

        static int PtAdd(int board, int table, string call, Action<PointTable> move, ref PTSTS status, params object[] args)
        {
            int ret = PtCall(board, table, call, t => { if (t.Queue.Count < BufferSize) t.Queue.Enqueue(() => move(t)); }, args);
            return ret != 0 ? ret : APS_get_pt_status(board, table, ref status);
        }

        static int BufferSize => int.TryParse(Environment.GetEnvironmentVariable("APS168_PT_BUFFER"), out int n) ? n : 8;

        public static int APS_pt_disable(int board, int table) => PtCall(board, table, "APS_pt_disable", t => t.Enabled = false);

        public static int APS_pt_enable(int board, int table, int dim, int[] axisIds) => PtCall(board, table, "APS_pt_enable", t =>
        {
            t.Enabled = true;
            t.Axes = axisIds.Take(dim).ToArray();
            t.Queue.Clear();
        }, dim, axisIds);

        public static int APS_pt_set_absolute(int board, int table) => PtCall(board, table, "APS_pt_set_absolute", t => t.Absolute = true);

        public static int APS_pt_set_trans_buffered(int board, int table) => PtCall(board, table, "APS_pt_set_trans_buffered", t => { });

        public static int APS_pt_set_acc(int board, int table, double acc) => PtCall(board, table, "APS_pt_set_acc", t => { }, acc);

        public static int APS_pt_set_dec(int board, int table, double dec) => PtCall(board, table, "APS_pt_set_dec", t => { }, dec);

        public static int APS_pt_set_vm(int board, int table, double vm) => PtCall(board, table, "APS_pt_set_vm", t => { }, vm);

        public static int APS_pt_set_ve(int board, int table, double ve) => PtCall(board, table, "APS_pt_set_ve", t => { }, ve);

        public static int APS_pt_ext_set_do_ch(int board, int table, int channel, int onOff) => PtCall(board, table, "APS_pt_ext_set_do_ch", t => { }, channel, onOff);

        public static int APS_get_pt_status(int board, int table, ref PTSTS status)
        {
            int count = 0;
            int ret = PtCall(board, table, "APS_get_pt_status", t => count = t.Queue.Count);
            if (ret == 0) status.BitSts = (ushort)(count >= BufferSize ? 1 << PtFullBit : 0);
            return ret;
        }

        public static int APS_pt_line(int board, int table, ref PTLINE line, ref PTSTS status)
        {
            double[] pos = line.Pos;
            int dim = line.Dim;
            return PtAdd(board, table, "APS_pt_line", t => MoveAll(t.Axes, dim, i => t.Absolute ? pos[i] : AxisOf(t.Axes[i]).Position + pos[i]), ref status, dim, pos);
        }

        public static int APS_pt_arc2_ca(int board, int table, ref PTA2CA arc, ref PTSTS status)
        {
            double[] c = arc.Center;
            double angle = arc.Angle;
            byte[] index = arc.Index;
            return PtAdd(board, table, "APS_pt_arc2_ca", t =>
            {
                int[] pair = { t.Axes[index[0]], t.Axes[index[1]] };
                Rotate(pair, t.Absolute ? c[0] : AxisOf(pair[0]).Position + c[0], t.Absolute ? c[1] : AxisOf(pair[1]).Position + c[1], angle);
            }, ref status, c, angle, index);
        }

        public static int APS_pt_start(int board, int table) => PtCall(board, table, "APS_pt_start", t =>
        {
            while (t.Enabled && t.Queue.Count > 0) t.Queue.Dequeue()();
        });

        // ---- electronic gear ----
        public static int APS_get_gear_status(int axis, ref int status)
        {
            bool on = false;
            int ret = AxisRead(axis, "APS_get_gear_status", a => on = a.GearOn);
            if (ret == 0) status = on ? 1 : 0;
            return ret;
        }

        public static int APS_start_gear(int axis, int mode) => AxisCall(axis, "APS_start_gear", a => a.GearOn = mode != 0, mode);

        // ---- interrupts ----
        public static int APS_set_int_factor(int board, int itemNo, int factorNo, int enable)
        {
            int handle = board * 1000 + itemNo * 100 + factorNo + 1;
            int ret = BoardCall(board, "APS_set_int_factor", c => { if (enable != 0) interrupts[handle] = (board, itemNo, factorNo); else interrupts.Remove(handle); }, itemNo, factorNo, enable);
            return ret == 0 ? handle : ret;
        }

        public static int APS_int_enable(int board, int enable) => BoardCall(board, "APS_int_enable", c => c.IntEnabled = enable != 0, enable);

        // The card raises a set factor as soon as interrupts are enabled on its board.
        public static int APS_wait_single_int(int handle, int timeout)
        {
            bool raised = interrupts.TryGetValue(handle, out var f) && cards != null && cards.TryGetValue(f.board, out var c) && c.IntEnabled;
            return Log(raised ? 0 : ErrTimeout, "APS_wait_single_int", handle, timeout);
        }

        public static int APS_reset_int(int handle) => Log(interrupts.ContainsKey(handle) ? 0 : ErrTimeout, "APS_reset_int", handle);

        // ---- digital and analog I/O ----
        public static int APS_read_d_output(int board, int group, ref int value)
        {
            int v = 0;
            int ret = BoardRead(board, "APS_read_d_output", c => "0x" + (v = c.DigitalOutput).ToString("X"), group);
            if (ret == 0) value = v;
            return ret;
        }

        public static int APS_write_d_output(int board, int group, int value) => BoardCall(board, "APS_write_d_output", c => c.DigitalOutput = value, group, "0x" + value.ToString("X"));

        public static int APS_read_d_input(int board, int group, ref int value)
        {
            int v = 0;
            int ret = BoardRead(board, "APS_read_d_input", c => "0x" + (v = c.DigitalInput).ToString("X"), group);
            if (ret == 0) value = v;
            return ret;
        }

        public static int APS_read_a_input_value(int board, int channel, ref double value)
        {
            double v = 0;
            int ret = BoardRead(board, "APS_read_a_input_value", c => v = c.AnalogIn, channel);
            if (ret == 0) value = v;
            return ret;
        }

        public static int APS_write_a_output_value(int board, int channel, double value) => BoardCall(board, "APS_write_a_output_value", c => c.AnalogOut[channel] = value, channel, value);

        public static int APS_read_a_output_value(int board, int channel, ref double value)
        {
            double v = 0;
            int ret = BoardRead(board, "APS_read_a_output_value", c => c.AnalogOut.TryGetValue(channel, out v) ? v : 0.0, channel);
            if (ret == 0) value = v;
            return ret;
        }
    }
}

namespace APS168_W32
{
    // The 32-bit wrapper name that 001 calls: the same driver stand-in.
    public class APS168 : APS168_W64.APS168
    {
    }
}
