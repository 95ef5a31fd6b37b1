using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace SolreDor
{
	public class SyvoLioSlaveInitCmd : EcListHelper.IItem
	{
		#region ETransition

		public enum ETransition
		{
			EUndef, //! Undefined transition state.
			InitToPreOp, //! Cycling: Initialization   to PreOperational
			PreOpToSafeOp, //! Cycling: PreOperational   to Safe Operational
			PreOpToInit, //! Cycling: PreOperational   to Initialization
			SafeOpToPreOp, //! Cycling: Safe Operational to PreOperational
			SafeOpToOp, //! Cycling: Safe Operational to Operational
			SafeOpToInit, //! Cycling: Safe Operational to Initialization
			OpToSafeOp, //! Cycling: Operational      to Safe Operational
			OpToPreOp, //! Cycling: Operational      to PreOperational
			OpToInit, //! Cycling: Operational      to Initialization
			InitToBootstrap, //! Cycling: Initialisation   to SM-Bootstrap
			BootstrapToInit, //! Cycling: SM-Bootstrap     to Initialization
			InitToInit, //! Cycling: Initialisation   to Initialization
			PreOpToPreOp, //! Cycling: Preoperational   to Preoperational
			SafeOpToSafeOp, //! Cycling: Safeoperational  to Safeoperational
		}

		/// <summary>
		/// Helper class to parse a given string to <see cref="ETransition"/>-Enums.
		/// </summary>
		public class ETransitionHelper
		{
			/// <summary>
			/// Returns the human readable string representation of the given <see cref="ETransition"/>.
			/// </summary>
			/// <param name="input"></param>
			/// <returns></returns>
			public static string GetName(ETransition input)
			{
				switch (input)
				{
					case ETransition.InitToPreOp:
						return global::App.Strings.StringTable.GetString874();
					case ETransition.PreOpToSafeOp:
						return global::App.Strings.StringTable.Text460();
					case ETransition.PreOpToInit:
						return global::App.Strings.StringTable.ks();
					case ETransition.SafeOpToPreOp:
						return global::App.Strings.StringTable.kT();
					case ETransition.SafeOpToOp:
						return global::App.Strings.StringTable.GetString875();
					case ETransition.SafeOpToInit:
						return global::App.Strings.StringTable.kt();
					case ETransition.OpToSafeOp:
						return global::App.Strings.StringTable.kU();
					case ETransition.OpToPreOp:
						return global::App.Strings.StringTable.GetString1041();
					case ETransition.OpToInit:
						return global::App.Strings.StringTable.ku();
					case ETransition.InitToBootstrap:
						return global::App.Strings.StringTable.kV();
					case ETransition.BootstrapToInit:
						return global::App.Strings.StringTable.kv();
					case ETransition.InitToInit:
						return global::App.Strings.StringTable.kW();
					case ETransition.PreOpToPreOp:
						return global::App.Strings.StringTable.kw();
					case ETransition.SafeOpToSafeOp:
						return global::App.Strings.StringTable.kX();
					default:
						return global::App.Strings.StringTable.GetString1022();
				}
			}

			/// <summary>
			/// Helper method to parse the given string to <see cref="ETransition"/>.
			/// </summary>
			/// <param name="value"> The string to parse.</param>
			/// <returns></returns>
			public static ETransition Parse(string value)
			{
				if (value == global::App.Strings.StringTable.GetString874())
				{
					return ETransition.InitToPreOp;
				}
				if (value == global::App.Strings.StringTable.Text460())
				{
					return ETransition.PreOpToSafeOp;
				}
				if (value == global::App.Strings.StringTable.ks())
				{
					return ETransition.PreOpToInit;
				}
				if (value == global::App.Strings.StringTable.kT())
				{
					return ETransition.SafeOpToPreOp;
				}
				if (value == global::App.Strings.StringTable.GetString875())
				{
					return ETransition.SafeOpToOp;
				}
				if (value == global::App.Strings.StringTable.kt())
				{
					return ETransition.SafeOpToInit;
				}
				if (value == global::App.Strings.StringTable.kU())
				{
					return ETransition.OpToSafeOp;
				}
				if (value == global::App.Strings.StringTable.GetString1041())
				{
					return ETransition.OpToPreOp;
				}
				if (value == global::App.Strings.StringTable.ku())
				{
					return ETransition.OpToInit;
				}
				if (value == global::App.Strings.StringTable.kV())
				{
					return ETransition.InitToBootstrap;
				}
				if (value == global::App.Strings.StringTable.kv())
				{
					return ETransition.BootstrapToInit;
				}
				if (value == global::App.Strings.StringTable.kW())
				{
					return ETransition.InitToInit;
				}
				if (value == global::App.Strings.StringTable.kw())
				{
					return ETransition.PreOpToPreOp;
				}
				if (value == global::App.Strings.StringTable.kX())
				{
					return ETransition.SafeOpToSafeOp;
				}
				return ETransition.EUndef;
			}
		}

		#endregion
		#region EType

		public enum EType
		{
			ECoe = 0,
			EAoe = 1,
			EFoe = 2,
			EEoe = 3
		}

		#endregion

		/// <summary>
		/// Container for transition values.
		/// </summary>
		public List<ETransition> Transition { get; set; }

		public byte[] Data { get; set; }
		public string Comment { get; set; }
		public bool ManualValue { get; set; }

		public SyvoLioSlaveInitCmd()
		{
			Transition = new List<ETransition>();
		}

		public static string TransitionToStr(List<ETransition> transition)
		{
			if (transition == null)
			{
				return null;
			}

			return transition.Aggregate(global::App.Strings.StringTable.GetString58(), (c, d) => c + ETransitionHelper.GetName(d));
		}

		public virtual string ToListItem()
		{
			return (global::App.Strings.StringTable.GetString58() +
				TransitionToStr(Transition) +
				global::App.Strings.StringTable.UV() +
				EcTypeConverter.ConvertByteArrayToString(Data) +
				global::App.Strings.StringTable.UV() +
				(string.IsNullOrEmpty(Comment) ? global::App.Strings.StringTable.GetString58() : Comment));
		}

		public virtual int ToHashItem()
		{
			return (global::App.Strings.StringTable.GetString58() +
				TransitionToStr(Transition) +
				EcTypeConverter.ConvertByteArrayToString(Data) +
				(string.IsNullOrEmpty(Comment) ? global::App.Strings.StringTable.GetString58() : Comment)).GetHashCode();
		}

		public override string ToString()
		{
			return Comment;
		}
	}
}
