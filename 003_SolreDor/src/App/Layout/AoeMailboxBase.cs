/*
 * Builds mailbox objects from a slave's serialized configuration. CreateFrom returns null when the
 * Aoe or Voe section under Mailbox is absent; otherwise it stores the whole SlaveConfiguration as
 * settings. For Aoe it also copies the three network-id flags. It turns each saved init command
 * into an AoeCommandSource carrying its data bytes, comment and transitions. AoeInitSource is the
 * base for those commands and creates the empty transition list that CreateFrom appends to.
 */
using System;
using System.Collections.Generic;
using App.Configuration;
using App.Strings;
using SolreDor;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;

namespace App.Layout
{
	/// <summary>Deserialized Mailbox configuration</summary>
	internal class AoeMailboxBase
	{
		/// <summary>
		/// The slave configuration this mailbox was built from; CreateFrom passes
		/// info.SlaveConfiguration here.
		/// </summary>
		private LayoutItem settings;

		protected AoeMailboxBase(LayoutItem settings)
		{
			this.Settings(settings);
			// Starts with an empty list so CreateFrom can Add commands without a null check.
			this.InitCommands(new List<AoeCommandSource>());
		}

		private System.Boolean adsRouter;

		private System.Boolean generateOwnNetId;

		private System.Boolean initializeOwnNetId;

		private System.Collections.Generic.List<AoeCommandSource> initCommands;

// Properties
		[System.Runtime.CompilerServices.SpecialName]
		public LayoutItem Settings()
		{
			return this.settings;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Settings(LayoutItem value)
		{
			this.settings = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Boolean AdsRouter()
		{
			return this.adsRouter;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void AdsRouter(System.Boolean value)
		{
			this.adsRouter = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Boolean GenerateOwnNetId()
		{
			return this.generateOwnNetId;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void GenerateOwnNetId(System.Boolean value)
		{
			this.generateOwnNetId = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Boolean InitializeOwnNetId()
		{
			return this.initializeOwnNetId;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void InitializeOwnNetId(System.Boolean value)
		{
			this.initializeOwnNetId = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Collections.Generic.List<AoeCommandSource> InitCommands()
		{
			return this.initCommands;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void InitCommands(System.Collections.Generic.List<AoeCommandSource> value)
		{
			this.initCommands = value;
		}

// Methods
		public static AoeSource CreateFrom(EcSerializationInfo info)
		{
			// A missing Aoe section yields null instead of a mailbox, so callers must handle null.
			if (info.SlaveConfiguration.B().Mailbox.Aoe == null) {
				return null;
			}
			AoeSource source = new AoeSource(info.SlaveConfiguration);
			((AoeMailboxBase)source).AdsRouter(info.SlaveConfiguration.B().Mailbox.Aoe.AdsRouter);
			source.GenerateOwnNetId(info.SlaveConfiguration.B().Mailbox.Aoe.GenerateOwnNetId);
			source.InitializeOwnNetId(info.SlaveConfiguration.B().Mailbox.Aoe.InitializeOwnNetId);
			// Commands keep the order in which they appear in the saved configuration, and each
			// transition is cast straight to ResultCode with no range check.
			foreach (EcEsiInfoAoeInitCommand command in info.SlaveConfiguration.B().Mailbox.Aoe.AoEInitCommands) {
				AoeCommandSource commandSource = new AoeCommandSource();
				commandSource.Data = command.Data;
				commandSource.Comment = command.Comment;
				foreach (EcEsiTransitionType transition in command.Transition) {
					commandSource.Transitions.Add((ResultCode)transition);
				}
				source.InitCommands().Add(commandSource);
			}
			return source;
		}
	}

	/// <summary>Base class for deserialized Init commands</summary>
	internal class AoeInitSource
	{
		protected AoeInitSource()
		{
			// Created here so every command starts with an empty, non-null list that CreateFrom
			// can Add to.
			this.Transitions(new System.Collections.Generic.List<ResultCode>());
		}

		private System.Collections.Generic.List<ResultCode> transitions;

		private System.Byte[] data;

		private System.String comment;

// Properties
		[System.Runtime.CompilerServices.SpecialName]
		public System.Collections.Generic.List<ResultCode> Transitions()
		{
			return this.transitions;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Transitions(System.Collections.Generic.List<ResultCode> value)
		{
			this.transitions = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.Byte[] Data()
		{
			return this.data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Data(System.Byte[] value)
		{
			this.data = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.String Comment()
		{
			return this.comment;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Comment(System.String value)
		{
			this.comment = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.String Title()
		{
			// Title and Description are fixed strings, the same for every command instance.
			return StringTable.GetString58();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public System.String Description()
		{
			return StringTable.GetString349();
		}
	}

	/// <summary>Deserialized Mailbox configuration</summary>
	internal class VoeMailboxBase
	{
		private LayoutItem settings;

		protected VoeMailboxBase(LayoutItem settings)
		{
			this.Settings(settings);
		}

// Properties
		[System.Runtime.CompilerServices.SpecialName]
		public LayoutItem Settings()
		{
			return this.settings;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Settings(LayoutItem value)
		{
			this.settings = value;
		}

		/// <summary>
		/// The slave configuration the VoE part belongs to; VoE has no settings of its own to
		/// complete once the mailbox is configured.
		/// </summary>
		public LayoutItem A()
		{
			return this.Settings();
		}

// Methods
		public static VoeMailbox CreateFrom(EcSerializationInfo info)
		{
			// Same rule as the Aoe case: no Voe section gives null, and nothing beyond the
			// settings is copied.
			if (info.SlaveConfiguration.B().Mailbox.Voe == null) {
				return null;
			}
			return new VoeMailbox(info.SlaveConfiguration);
		}
	}
}
