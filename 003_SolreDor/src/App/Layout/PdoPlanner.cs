/*
 * Groups a slave's PDOs by cyclic task. BuildSlotAssignments walks the project's CyclicTasks and
 * keeps the tasks whose Direction is LogLevel.Fatal or LogLevel.Warning. It gives each kept task
 * its position in the task list as SyncManagerIndex. It then fills the task's Pdos from the
 * slave's output PDOs (Fatal) or input PDOs (Warning) whose SyncManager equals that position, and
 * finally rebuilds the flat Pdos list.
 */
using System.Collections.Generic;
using App.Configuration;
using App.Options;
using Configuration;

namespace App.Layout
{
  /// <summary>
  /// 周期タスク毎の PDO 割り当てを作成する。
  /// </summary>
  internal class PdoPlanner
  {
    /// <summary>
    /// 対象スレーブ。
    /// </summary>
    public LayoutItem Project { get; set; }
    /// <summary>
    /// PDO を割り当てた周期タスクリスト。
    /// </summary>
    public List<global::Slaves.CyclicTaskInfo> SlotAssignments { get; set; }
    /// <summary>
    /// 全 PDO リスト。
    /// </summary>
    public List<Pdo2> Pdos { get; set; }
    /// <summary>
    /// 入力スロットリスト。
    /// </summary>
    public List<OffsetPair> InputSlots { get; set; }
    /// <summary>
    /// 出力スロットリスト。
    /// </summary>
    public List<OffsetPair> OutputSlots { get; set; }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by the caller alter this planner's state.
    /// </summary>
    public List<OffsetPair> GetInputs()
    {
      return this.InputSlots;
    }

    public List<OffsetPair> GetOutputs()
    {
      return this.OutputSlots;
    }

    /// <summary>
    /// コンストラクタ。
    /// </summary>
    /// <param name="project"></param>
    public PdoPlanner(LayoutItem project)
    {
      this.Project = project;
      this.SlotAssignments = new List<global::Slaves.CyclicTaskInfo>();
      this.InputSlots = new List<OffsetPair>();
      this.OutputSlots = new List<OffsetPair>();
      this.Pdos = new List<Pdo2>();
    }

    private void AppendPdos(List<Pdo2> target, List<Pdo2> source)
    {
      foreach(Pdo2 pdo in source) {
        target.Add(pdo);
      }
    }

    /// <summary>
    /// 周期タスク毎に、同じ SyncManager の PDO を割り当てる。
    /// </summary>
    public void BuildSlotAssignments()
    {
      // The index is raised for every task, matched or not, so it always equals the task's
      // position; e.g. with tasks [other, Fatal, Warning] the Fatal task gets 1 and only PDOs with
      // SyncManager 1.
      uint index = 0u;
      this.SlotAssignments.Clear();
      foreach(global::Slaves.CyclicTaskInfo task in this.Project.Info.CyclicTasks) {
        if(task.Direction == LogLevel.Fatal || task.Direction == LogLevel.Warning) {
          this.SlotAssignments.Add(task);
          task.SyncManagerIndex = index;
          List<Pdo2> pdos = task.Direction == LogLevel.Fatal ? this.Project.Slave.OutputPdos : this.Project.Slave.InputPdos;
          task.Pdos.Clear();
          foreach(EcPdoBase pdo in pdos) {
            if(pdo.SyncManager == index) {
              task.Pdos.Add(pdo);
            }
          }
        }
        index++;
      }
      // In the combined list, output PDOs come before input PDOs.
      this.Pdos.Clear();
      this.AppendPdos(this.Pdos, this.Project.Slave.OutputPdos);
      this.AppendPdos(this.Pdos, this.Project.Slave.InputPdos);
    }
  }
}
