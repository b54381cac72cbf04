using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Markup;

namespace Zenterix.Properties
{
	[CompilerGenerated]
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("ThemeLight.xaml")]
		public string ThemeURI
		{
			get
			{
				return (string)this["ThemeURI"];
			}
			set
			{
				this["ThemeURI"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public string UIMode
		{
			get
			{
				return (string)this["UIMode"];
			}
			set
			{
				this["UIMode"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("zh-cn.xaml")]
		public string Language
		{
			get
			{
				return (string)this["Language"];
			}
			set
			{
				this["Language"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public string RightColumnVisible
		{
			get
			{
				return (string)this["RightColumnVisible"];
			}
			set
			{
				this["RightColumnVisible"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public string PropToolVisible
		{
			get
			{
				return (string)this["PropToolVisible"];
			}
			set
			{
				this["PropToolVisible"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public double BarrageTransparency
		{
			get
			{
				return (double)this["BarrageTransparency"];
			}
			set
			{
				this["BarrageTransparency"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string SearchHistory
		{
			get
			{
				return (string)this["SearchHistory"];
			}
			set
			{
				this["SearchHistory"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string HistoryRecord
		{
			get
			{
				return (string)this["HistoryRecord"];
			}
			set
			{
				this["HistoryRecord"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("1")]
		public string BarrageVisible
		{
			get
			{
				return (string)this["BarrageVisible"];
			}
			set
			{
				this["BarrageVisible"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string DoLaunch
		{
			get
			{
				return (string)this["DoLaunch"];
			}
			set
			{
				this["DoLaunch"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string LastCheckUpdateTime
		{
			get
			{
				return (string)this["LastCheckUpdateTime"];
			}
			set
			{
				this["LastCheckUpdateTime"] = value;
			}
		}
	}
}
