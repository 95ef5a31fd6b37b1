using System;
using System.Linq;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>The motion examples (002) run through the console start on the card stand-in.</summary>
    public class BasicSampleTests
    {
        static string[] Run(params string[] args)
        {
            using (var console = new ConsoleCapture())
            {
                Assert.Equal(0, basic_sample.Program.Main(args));
                return console.Lines;
            }
        }

        static string Result(string[] lines, string example, int occurrence = 0) =>
            lines.Where(l => l.StartsWith(example + ": ")).ElementAt(occurrence);

        static string[] Calls(string[] lines, string call) => lines.Where(l => l.StartsWith("APS168: " + call + "(")).ToArray();

        [Fact]
        public void Check_motion_done_reports_done_not_done_and_abnormal_stop()
        {
            var lines = Run("check_motion_done_example", "3", "velocity_move_example", "3", "check_motion_done_example", "3",
                "emg_stop_example", "3", "check_motion_done_example", "3");

            Assert.Equal("check_motion_done_example: 1, Stop_Code = 0", Result(lines, "check_motion_done_example", 0));
            Assert.Equal("check_motion_done_example: 0, Stop_Code = 0", Result(lines, "check_motion_done_example", 1));
            Assert.Equal("check_motion_done_example: -1, Stop_Code = 4", Result(lines, "check_motion_done_example", 2));
        }

        [Fact]
        public void Single_axis_moves_reach_the_card_and_change_the_command_position()
        {
            var lines = Run("home_move_example", "1", "p2p_example", "1", "jog_move_continuous_mode_example", "1",
                "deceleration_stop_example", "1", "check_motion_done_example", "1");

            Assert.Single(Calls(lines, "APS_home_move"));
            Assert.Equal("APS168: APS_ptp(1, 1, 1000) -> 0", Calls(lines, "APS_ptp").Single());
            Assert.Equal(2, Calls(lines, "APS_jog_start").Length);
            Assert.Single(Calls(lines, "APS_set_servo_on"));
            Assert.Contains("APS168: APS_set_axis_param(1, PRA_HOME_DIR, 1) -> 0", lines);
            Assert.Equal("check_motion_done_example: 1, Stop_Code = 0", Result(lines, "check_motion_done_example"));
        }

        [Fact]
        public void Interpolation_examples_send_line_arcs_helix_and_contour()
        {
            var lines = Run("interpolation_2D_line_example", "0", "1", "interpolation_2D_arc_example", "0", "1",
                "interpolation_3D_arc_example", "0", "1", "2", "interpolation_3D_helical_example", "0", "1", "2", "contour_2D_example", "0", "1");

            Assert.Equal("APS168: APS_line(0, [0 1], 1, [1000 2000]) -> 0", Calls(lines, "APS_line").Single());
            Assert.Single(Calls(lines, "APS_arc2_ca"));
            Assert.Single(Calls(lines, "APS_arc3_ce"));
            Assert.Single(Calls(lines, "APS_spiral_ca"));
            Assert.Equal(2, Calls(lines, "APS_line_all").Length);
            Assert.Equal(2, Calls(lines, "APS_arc2_ce_all").Length);
        }

        [Fact]
        public void Contour_with_position_compensation_moves_without_error()
        {
            var lines = Run("contour_2D_compensation_example", "4", "5");

            Assert.Single(Calls(lines, "APS_set_2d_compensation_table"));
            Assert.Equal("APS168: APS_start_2d_compensation(4, 1) -> 0", Calls(lines, "APS_start_2d_compensation").Single());
            Assert.Equal("APS168: APS_absolute_linear_move_2d_compensation(4, [4 5], [-100 -40], 10) -> 0", Calls(lines, "APS_absolute_linear_move_2d_compensation").Single());
        }

        [Fact]
        public void Point_table_queues_four_commands_and_starts()
        {
            var lines = Run("point_table_2D_example", "0", "0", "1");

            Assert.Equal(2, Calls(lines, "APS_pt_arc2_ca").Length);
            Assert.Equal(2, Calls(lines, "APS_pt_line").Length);
            Assert.Single(Calls(lines, "APS_pt_start"));
        }

        [Fact]
        public void Point_table_skips_commands_once_the_queue_is_full()
        {
            Environment.SetEnvironmentVariable("APS168_PT_BUFFER", "2");
            try
            {
                var lines = Run("point_table_2D_example", "0", "0", "1");
                Assert.Single(Calls(lines, "APS_pt_arc2_ca"));
                Assert.Single(Calls(lines, "APS_pt_line"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("APS168_PT_BUFFER", null);
            }
        }

        [Fact]
        public void Gear_is_switched_on_for_the_master_move_and_off_after()
        {
            var lines = Run("gear_example", "0", "1");

            Assert.Equal(new[] { "APS168: APS_start_gear(1, 1) -> 0", "APS168: APS_start_gear(1, 0) -> 0" }, Calls(lines, "APS_start_gear"));
            Assert.Contains("APS168: APS_set_axis_param(1, PRA_GEAR_AXIS, 0) -> 0", lines);
            Assert.Equal("APS168: APS_ptp(0, 1, 1000) -> 0", Calls(lines, "APS_ptp").Single());
        }

        [Fact]
        public void Interrupt_wait_returns_the_event()
        {
            var lines = Run("interrupt_example", "0", "2");

            Assert.Equal("interrupt_example: 0", Result(lines, "interrupt_example"));
            Assert.Single(Calls(lines, "APS_reset_int"));
        }

        [Fact]
        public void Interrupt_wait_on_an_unknown_board_fails()
        {
            var lines = Run("interrupt_example", "5", "2");

            Assert.NotEqual("interrupt_example: 0", Result(lines, "interrupt_example"));
            Assert.Empty(Calls(lines, "APS_reset_int"));
        }

        [Fact]
        public void Digital_and_analog_io_write_and_read_back()
        {
            var lines = Run("DIO_sample", "0", "AIO_sample", "0");

            Assert.Equal("APS168: APS_write_d_output(0, 0, 0x15) -> 0", Calls(lines, "APS_write_d_output").Single());
            Assert.Single(Calls(lines, "APS_read_d_input"));
            Assert.Equal("APS168: APS_read_a_output_value(0, 0, value=1.5) -> 0", Calls(lines, "APS_read_a_output_value").Single());
        }

        [Fact]
        public void Unknown_example_prints_the_names()
        {
            using (var console = new ConsoleCapture())
            {
                Assert.Equal(1, basic_sample.Program.Main(new[] { "no_such_example", "0" }));
                Assert.StartsWith("Examples: check_motion_done_example", console.Lines.Single());
            }
        }
    }
}
