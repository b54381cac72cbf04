/*
 * Code-behind for a login form with an account box, a saved-account drop-down and a password box,
 * all bound to the login view model taken from LoginServer.Server. Typing in the account box
 * completes the name against saved records and fills the matching password. Picking a record from
 * the drop-down, or pressing a list item, loads that record's password through SelectUserAccout.
 * Edits in the password box are copied back into the view model, and a delete icon removes a saved
 * record named by its Tag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelraNor.ViewModel;
using MelreTia;

namespace VelraNor.Control
{
    /// <summary>
    /// UserListBoxCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UserListBoxCtrl : UserControl
    {
        /// <summary>
        /// Handlers that use the view model return early while this is null.
        /// </summary>
        private LoginViewModel vm = null;

        public UserListBoxCtrl()
        {
            InitializeComponent();

            // The view model comes from LoginServer.Server and becomes the binding source for the
            // whole control.
            vm = LoginServer.Server.LoginVM;
            this.DataContext = vm;
        }

        private void UserAccountTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (vm == null)
                {
                    return;
                }

                TextBox tb = sender as TextBox;
                // Changes made while the box lacks focus are ignored, so only edits made while the
                // user is in the box drive completion.
                if(tb == null || !tb.IsFocused)
                {
                    return;
                }

                if (e.Changes != null && e.Changes.Count > 0)
                {
                    // Only the first change is checked. Inserted text tries completion, while a
                    // pure deletion clears the login info and password, so backspacing does not
                    // complete the name again.
                    if(e.Changes.ElementAt(0).AddedLength > 0)
                    {
                        String tbUser = tb.Text;
                        if(vm.SearchUserAccout(tbUser))
                        {
                            txPassword.Password = vm.sPassword;
                            // On a match the box shows the full saved account and selects the
                            // appended part, so further typing replaces it. For example, typing
                            // "ab" that matches "abc12" gives SelectionStart 2 and SelectionLength
                            // 3.
                            tb.Text = vm.sUser;
                            tb.SelectionStart = tbUser.Length;
                            tb.SelectionLength = vm.sUser.Length - tbUser.Length;
                        }
                        else
                        {
                            // No saved account matches, so any password filled in earlier is
                            // cleared.
                            vm.ResetLoginInfo();
                            txPassword.Password = "";
                        }
                    }
                    else
                    {
                        vm.ResetLoginInfo();
                        txPassword.Password = "";
                    }                        
                }
                else
                {
                    // A change event that carries no change details is handled like a deletion.
                    vm.ResetLoginInfo();
                    txPassword.Password = "";
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void DelItemIconButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm != null)
                {
                    IconButton ib = sender as IconButton;
                    if (ib != null)
                    {
                        // The record to delete is named by the string form of the icon's Tag.
                        vm.DeleteLoginRecord(ib.Tag.ToString());
                    }
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void txPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (vm != null)
                {
                    // Keeps the view model's password in step with the box, including when the
                    // other handlers set txPassword.Password.
                    vm.sPassword = txPassword.Password;
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void FindPassword_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Starts a process on the password-recovery address. The click is reported only if
                // starting the process did not throw.
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = @"https://security.example/p/pwd/fgt/index.do";
                process.Start();
                Reporter.Instance().ClickReport("Sign in/Password retrieval");

            }
            catch
            {
               
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (vm != null)
                {
                    LocalProtocol.LocalLoginRecord item = (LocalProtocol.LocalLoginRecord)AccoutCbx.SelectedItem;
                    // SelectUserAccout returns the saved password for the chosen account, and that
                    // password goes into the password box.
                    String sPassword = vm.SelectUserAccout(item.UserAccout);
                    txPassword.Password = sPassword;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void AccoutTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Pressing in the account text closes the drop-down, so the user can type without
                // the list open.
                AccoutCbx.IsDropDownOpen = false;
            }
            catch (Exception ex)
            {

            }
        }

        private void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (vm != null)
                {
                    FrameworkElement fe = sender as FrameworkElement;
                    if (fe == null)
                    {
                        return;
                    }

                    // Each list item's Tag holds its record, and presses on elements without one
                    // are ignored.
                    LocalProtocol.LocalLoginRecord item = fe.Tag as LocalProtocol.LocalLoginRecord;
                    if (item == null)
                    {
                        return;
                    }
                    // This is the same lookup as a drop-down selection, run on preview mouse down
                    // so the password is filled as soon as the item is pressed.
                    String sPassword = vm.SelectUserAccout(item.UserAccout);
                    txPassword.Password = sPassword;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
