namespace Zenterix.Views
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for FirstView.xaml
	/// </summary>
	public partial class FirstView : UserControl
	{
		/// <summary>
		/// InitializeComponent loads FirstView.xaml; removing it leaves the control unbuilt.
		/// </summary>
		public FirstView() { InitializeComponent(); }
	}
}
