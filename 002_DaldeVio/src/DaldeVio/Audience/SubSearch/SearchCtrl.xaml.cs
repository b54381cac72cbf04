/*
 * Search box bound to the shared SearchViewModel singleton. A popup opens while the text box holds
 * keyboard focus and closes when focus leaves. Submitting by button or Return trims the text and
 * ignores empty input; otherwise it navigates to SearchPage, clears the box and runs the search.
 * Items carrying a keyword in their Tag either search for it directly or delete it from the
 * history.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using DaldeVio.LocalProtocol;
using ZenterixModuleBase;
using TelriTia;
using MiriTix;
using ZENTERIX;
using Wup.Jce;

namespace DaldeVio.Audience.SubSearch
{
	public partial class SearchCtrl : UserControl
	{
		public SearchCtrl()
		{
			this.InitializeComponent();
			base.DataContext = SearchViewModel.Instance();
		}

		private void tbSearch_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			try
			{
				if (!this.searchPopup.IsOpen)
				{
					this.searchPopup.IsOpen = true;
					this.searchPopup.UpdateLayout();
				}
			}
			catch
			{
			}
		}

		private void tbSearch_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			try
			{
				if (this.searchPopup.IsOpen)
				{
					this.searchPopup.IsOpen = false;
				}
			}
			catch
			{
			}
		}

		private async void Search_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				string text = this.tbSearch.Text.Trim();
				if (text.Length != 0)
				{
					// Moving focus to the button makes the text box lose keyboard focus, which
					// closes the popup through tbSearch_LostKeyboardFocus.
					this.SearchBtn.Focus();
					CenterUtility.NavToPage(typeof(SearchPage), "");
					this.tbSearch.Text = "";
					// Navigation happens before the await, so SearchPage, bound to the same
					// singleton, appears first and fills in when results arrive.
					await SearchViewModel.Instance().SearchAsync(text);
				}
			}
			catch
			{
			}
		}

		private async void Search_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.Key == System.Windows.Input.Key.Return)
				{
					string text = this.tbSearch.Text.Trim();
					if (text.Length != 0)
					{
						this.SearchBtn.Focus();
						CenterUtility.NavToPage(typeof(SearchPage), "");
						this.tbSearch.Text = "";
						await SearchViewModel.Instance().SearchAsync(text);
					}
				}
			}
			catch
			{
			}
		}

		private void DelRecord_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// If Tag is null, ToString throws and the catch swallows it, so nothing is
				// deleted.
				string toolTip = (sender as FrameworkElement)?.Tag.ToString();
				if (toolTip != null && toolTip.Length > 0)
				{
					SearchViewModel.Instance().DeleteRecord(toolTip);
				}
			}
			catch
			{
			}
		}

		private async void ItemSearch_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				this.SearchBtn.Focus();
				CenterUtility.NavToPage(typeof(SearchPage), "");
				// Unlike the typed search, this keyword is neither trimmed nor checked for being
				// empty before searching.
				string keyword = (sender as FrameworkElement)?.Tag.ToString();
				await SearchViewModel.Instance().SearchAsync(keyword);
			}
			catch
			{
			}
		}
	}
}
