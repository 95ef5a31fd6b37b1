/*
 * Holds one device's port states: a primary port and three numbered ports. They are filled from a
 * packed byte holding two bits per port, or from a letter code. They are written back as letters
 * through PortExtensions.StateChar. Both formats go in the order primary, second, third, first, so
 * ports[0] comes last. GetPort, FindKind and KindFromIndex convert between ErrorCode kinds, port
 * slots and ModeKind routes.
 */
using System;

namespace App.Layout
{
	internal class PortPhysicsDescriptor
	{
		public const int PortCount = 3;

		public PortPhysicsDescriptor()
		{
		}

		private readonly PortKind[] ports = new PortKind[3];

		private PortKind primaryPort;

// Properties
		[System.Runtime.CompilerServices.SpecialName]
		public PortKind PrimaryPort()
		{
			return this.primaryPort;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PortKind[] Ports()
		{
			return this.ports;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PortKind HeadPort()
		{
			return this.primaryPort;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PortKind SecondPort()
		{
			return this.ports[1];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PortKind ThirdPort()
		{
			return this.ports[2];
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PortKind FirstPort()
		{
			return this.ports[0];
		}

// Methods
		public PortKind GetPort(ErrorCode kind)
		{
			// Overflow has no stored port and always answers MediumAlt; any kind not listed throws
			// ArgumentException.
			switch (kind) {
			case ErrorCode.Reset:
				return this.HeadPort();
			case ErrorCode.Faulted:
				return this.SecondPort();
			case ErrorCode.Halted:
				return this.ThirdPort();
			case ErrorCode.Stalled:
				return this.FirstPort();
			case ErrorCode.Overflow:
				return PortKind.MediumAlt;
			default:
				throw new ArgumentException();
			}
		}

		public static char StateToChar(PortKind state)
		{
			return PortExtensions.StateChar(state);
		}

		public string ToCode()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(PortExtensions.StateChar(this.HeadPort()));
			builder.Append(PortExtensions.StateChar(this.SecondPort()));
			builder.Append(PortExtensions.StateChar(this.ThirdPort()));
			builder.Append(PortExtensions.StateChar(this.FirstPort()));
			// TrimEnd with an empty array trims white space, so trailing ports that StateChar
			// writes as a space are dropped; a primary Medium followed by three such ports gives
			// "Y".
			return builder.ToString().TrimEnd(new char[0]);
		}

		public ErrorCode FindKind(PortKind state)
		{
			// Searches only the three numbered ports, never primaryPort; a missing state gives
			// index -1, which is still passed to KindFromIndex.
			return PortPhysicsDescriptor.KindFromIndex(System.Array.IndexOf(this.ports, state));
		}

		public bool IsPrimaryState(PortKind state)
		{
			return this.primaryPort == state;
		}

		public void LoadFromByte(byte value)
		{
			PortKind[] states = new PortKind[4];
			for (int index = 0; index < 4; index++) {
				// Takes two bits per port, lowest first: 2 gives LowAlt, 3 gives Medium, and 0 or
				// 1 leave the default PortKind, so a byte can never yield High. Example 0xB3: bit
				// pairs 3,0,3,2 give primary Medium, ports[1] default, ports[2] Medium, ports[0]
				// LowAlt.
				switch (value >> 2 * index & 3) {
				case 2:
					states[index] = PortKind.LowAlt;
					break;
				case 3:
					states[index] = PortKind.Medium;
					break;
				}
			}
			this.primaryPort = states[0];
			this.ports[1] = states[1];
			this.ports[2] = states[2];
			this.ports[0] = states[3];
		}

		public void LoadFromCode(string code)
		{
			// Null or empty keeps the current ports, while a short code resets every port it does
			// not reach to the default.
			if (string.IsNullOrEmpty(code)) {
				return;
			}
			PortKind[] states = new PortKind[4];
			// Only the first four letters count; any letter other than Y, K or H leaves that port
			// at the default.
			for (int index = 0; index < Math.Min(code.Length, 4); index++) {
				if (code[index] == 'Y') {
					states[index] = PortKind.Medium;
				} else if (code[index] == 'K') {
					states[index] = PortKind.LowAlt;
				} else if (code[index] == 'H') {
					states[index] = PortKind.High;
				}
			}
			this.primaryPort = states[0];
			this.ports[1] = states[1];
			this.ports[2] = states[2];
			this.ports[0] = states[3];
		}

		public static ErrorCode KindFromIndex(int index)
		{
			return ((ModeKind)index).RouteToKind();
		}

		// Names the slave model uses for the members above.
		public string SortedValue { get { return this.ToCode(); } }

		public PortKind ValueTop { get { return this.SecondPort(); } }

		public PortKind GetValueFromIdx() { return this.PrimaryPort(); }

		public PortKind[] GetValuesWcState() { return this.Ports(); }

		public PortKind GetPortType(ErrorCode kind) { return this.GetPort(kind); }

		public void SetValueAndWcState(string code) { this.LoadFromCode(code); }

		public void SetValueAndWcState(byte value) { this.LoadFromByte(value); }

		public void A(string code) { this.LoadFromCode(code); }

		public static ErrorCode OutputIndexByValue(int index) { return PortPhysicsDescriptor.KindFromIndex(index); }

		public static char GetPortPhysChar(PortKind state) { return PortPhysicsDescriptor.StateToChar(state); }
	}
}
