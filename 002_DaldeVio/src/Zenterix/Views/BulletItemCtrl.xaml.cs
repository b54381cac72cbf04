using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Zenterix.Views
{
	public class BulletItemCtrl : UserControl, IComponentConnector
	{
		internal TextBlock tx;

		private bool _contentLoaded;

		public BulletItemCtrl()
		{
			InitializeComponent();
		}

		public void SetText(string s)
		{
			tx.Text = s;
		}

		public string GetText()
		{
			return tx.Text;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Application.LoadComponent(this, new Uri("/Zenterix;component/views/bulletitemctrl.xaml", UriKind.Relative));
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			if (connectionId == 1)
			{
				tx = (TextBlock)target;
			}
			else
			{
				_contentLoaded = true;
			}
		}
	}
}
