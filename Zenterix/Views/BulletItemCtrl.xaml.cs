/*
 * SetText and GetText pass a string straight to and from the Text of tx, so each item holds one
 * string for its callers.
 */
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
	public partial class BulletItemCtrl : UserControl
	{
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
	}
}
