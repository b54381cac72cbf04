/*
 * Drives the tag bar of a game category page. Clicking a tag radio reports the click and selects
 * the tag in the GameViewModel. A type-2 tag then opens a sub-tag popup, while any other tag
 * requests the live list for its own id. Picking a sub-tag finds the parent radio through the
 * popup's PlacementTarget, relabels the parent as "parent：child" and requests the list for the
 * sub-tag's id. That PlacementTarget is the only state the two click handlers share.
 */
using MelreTia;
using MiriTix;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DaldeVio.Audience.SubGame
{
    /// <summary>
    /// GamePageTagCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class GamePageTagCtrl : UserControl
    {
        /// <summary>
        /// Set at Loaded and left null when DataContext is not a GameViewModel. Each handler checks
        /// it before calling into the view model.
        /// </summary>
        GameViewModel vm;

        public GamePageTagCtrl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                vm = this.DataContext as GameViewModel;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Public, so code outside this control can close the sub-tag popup.
        /// </summary>
        public void HideSubPopup()
        {
            try
            {
                SubTagPopup.IsOpen = false;
            }
            catch (Exception ex)
            {
            }
        }

        private async void ClassMarkRadio_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The report goes out before any check, so it is sent even when the sender or its
                // tag turns out to be unusable.
                Reporter.Instance().ClickReport("Category list/Label");

                ClassMarkRadio cmr = sender as ClassMarkRadio;
                if (cmr == null)
                {
                    return;
                }

                LiveTagItem lti = cmr.Tag as LiveTagItem;
                if (lti == null)
                {
                    return;
                }

                if (vm != null)
                {
                    vm.ChangeSelectedTag(lti.TagId, lti.TagType);
                }

                // Type-2 tags open the sub-tag popup under the clicked radio; the popup lists
                // vSecondTags, which ChangeSelectedTag has just built, and GamePageTagItemCtrl_Click
                // reads the parent from PlacementTarget, so it has to be set before IsOpen.
                if (lti.TagType == (int)TelriTia.EM_LiveTagType.L_TAG_TYPE_2)
                {
                    SubTagPopup.PlacementTarget = cmr;
                    SubTagPopup.IsOpen = true;
                }
                else
                {
                    if (vm != null)
                    {
                        // Non-type-2 tags have no sub-level, so the list is requested for the
                        // clicked tag itself.
                        await vm.ReqMGetLiveListByTagIdAsync(lti.TagId);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void GamePageTagItemCtrl_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Reporter.Instance().ClickReport("Category list/Label");

                // The parent radio is the one ClassMarkRadio_Click set as PlacementTarget when it
                // opened the popup. Without that, the click is ignored.
                ClassMarkRadio cmr = SubTagPopup.PlacementTarget as ClassMarkRadio;
                if (cmr == null)
                {
                    return;
                }
                LiveTagItem lti = cmr.Tag as LiveTagItem;
                if (lti == null)
                {
                    return;
                }
                GamePageTagItemCtrl gptic = sender as GamePageTagItemCtrl;
                if (gptic == null)
                {
                    return;
                }
                LiveTagItem lti2 = gptic.Tag as LiveTagItem;
                if (lti2 == null)
                {
                    return;
                }

                // The parent's display name becomes both names joined by a fullwidth colon. For
                // example, "A" and "B" give "A：B", built from TagName and not from the earlier
                // TagShowName, so repeated picks do not stack.
                lti.TagShowName = string.Format("{0}：{1}", lti.TagName, lti2.TagName);

                if (vm != null)
                {
                    // The list is requested for the sub-tag's id, not the parent's.
                    await vm.ReqMGetLiveListByTagIdAsync(lti2.TagId);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // Marking ScrollChanged handled stops this routed event from reaching the
                // ScrollChanged handlers of enclosing elements.
                e.Handled = true;
            }
            catch (Exception ex)
            {

            }
        }
    }
}
