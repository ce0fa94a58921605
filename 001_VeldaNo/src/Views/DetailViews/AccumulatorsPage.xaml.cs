/*
 * Drives an accumulators screen. The constructor sets page state, wires the picker, applies brand
 * colors for the platform and binds a view model. Changing the picker reloads that view model's
 * data either for all enrollees or for the family. Two image buttons act as checkboxes whose state
 * is their image file name. Each click calls FilterData, which rebuilds the view model's
 * AccumulatorsHeaderList from AccumulatorsDataList on the main thread, keeping deductible items,
 * out-of-pocket items, both or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeldaNo.CustomControls;
using VeldaNo.Models;
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using VeldaNo.Enums;
using VeldaNo.Resx;
using VeldaNo.Helpers;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccumulatorsPage : BaseContentPage
    {
        private AccumulatorsViewModel _viewModelInstance;
        public AccumulatorsPage()
        {
            try
            {
                InitializeComponent();

                App._currentPage = typeof(AccumulatorsPage);
                PageTitle = StringHelper._accumulatorsPageTitle;

                // The initial index is set before the handler is attached, so this first selection
                // does not call LoadData.
                pickerAccumulator.SelectedIndex = 0;
                pickerAccumulator.SelectedIndexChanged += PickerAccumulator_SelectedIndexChanged;

                BusyBarVisibility = false;

                NavigationPage.SetHasNavigationBar(this, false);

                MasterDetail.MasterDetPage.MDPage.IsPresented = false;

                // The view model receives the page itself, and its Brand colors are read just
                // below, so it has to exist before the platform branch.
                _viewModelInstance = new AccumulatorsViewModel(this);

                // Android gets a gradient from start to end color and a 3-unit right margin on the
                // out-of-pocket layout; other platforms get a flat start-color background and no
                // margin.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                    layoutCheckboxOutOfPocket.Margin = new Thickness(0, 0, 3, 0);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    layoutCheckboxOutOfPocket.Margin = new Thickness(0, 0, 0, 0);
                }

                BindingContext = _viewModelInstance;
            }
            catch(Exception e)
            {
                // Any failure above goes to ExceptionDisplay, and the steps after the failing one
                // are skipped.
                ExceptionDisplay(e, "Exception occured while initializing AccumulatorsPage");
            }
        }

        /// <summary>
        /// Index 0 loads all enrollees and index 1 loads the family; any other index changes
        /// nothing.
        /// </summary>
        private void PickerAccumulator_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerAccumulator.SelectedIndex == 0)
            {
				_viewModelInstance.LoadData(AccumulatorDataCall.AllEnrollees);
            }
            else if (pickerAccumulator.SelectedIndex == 1)
            {
				_viewModelInstance.LoadData(AccumulatorDataCall.Family);
			}
        }

        /// <summary>
        /// If deductible is checked, it is unchecked only when out-of-pocket is not showing
        /// unchecked.png, so a click never unchecks the last checked box.
        /// </summary>
        private void CheckboxDeductible_Clicked(object sender, EventArgs e)
        {
			BusyBarVisibility = true;
			if ((string)checkboxDeductible.Image == "checked.png")
            {
                if ((string)checkboxOutOfPocket.Image != "unchecked.png")
                {
					checkboxDeductible.Image = "unchecked.png";
					FilterData();
				}
            }
            else
            {
                checkboxDeductible.Image = "checked.png";
                FilterData();

            }
			BusyBarVisibility = false;
		}

		/// <summary>
		/// Same rule as the deductible handler with the roles swapped, but without toggling the
		/// busy bar.
		/// </summary>
		private void CheckboxOutOfPocket_Clicked(object sender, EventArgs e)
		{
			if ((string)checkboxOutOfPocket.Image == "checked.png")
            {
                if ((string)checkboxDeductible.Image != "unchecked.png")
                {
					checkboxOutOfPocket.Image = "unchecked.png";
					FilterData();
				}
            }
            else
            {
                checkboxOutOfPocket.Image = "checked.png";
				FilterData();
			}
        }

        /// <summary>
        /// The combination of the two image names picks the branch, and each branch posts its
        /// rebuild of the header list to the main thread.
        /// </summary>
        public void FilterData(string accumType = null)
        {
            if ((string)checkboxDeductible.Image == "checked.png" && (string)checkboxOutOfPocket.Image == "unchecked.png")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
					_viewModelInstance.AccumulatorsHeaderList.Clear();

					var deductibleGroups = new ObservableCollection<AccumulatorsModel>();
					foreach (var memberGroup in _viewModelInstance.AccumulatorsDataList)
					{
						// Each member yields a group with its FullName and the view model's family
						// and all-enrollee flags, even if no items match and the group stays
						// empty.
						AccumulatorsModel payload = new AccumulatorsModel
						{
							FullName = memberGroup.FullName,
							IsFamily = _viewModelInstance.IsFamily,
							IsAllEnrollee = _viewModelInstance.IsAllEnrollee,
						};
						// The match ignores case and skips null or empty types, so "Deductible"
						// and "DEDUCTIBLE" both pass.
						var ddList = memberGroup.Where(m => !string.IsNullOrEmpty(m.AccumulationType) && m.AccumulationType.ToLower() == "deductible").ToList();
						// Distinct drops items that AccumulatorItem's equality treats as the same.
						ddList = new List<AccumulatorItem>(ddList.Distinct().ToList());
						payload.AddRange(ddList);
						deductibleGroups.Add(payload);
					}

					// Groups are deduplicated by AccumulatorsModel equality before they replace
					// the cleared list.
					deductibleGroups = new ObservableCollection<AccumulatorsModel>(deductibleGroups.Distinct().ToList());
					_viewModelInstance.AccumulatorsHeaderList.AddRange(deductibleGroups);
				});
            }
            else if ((string)checkboxDeductible.Image == "unchecked.png" && (string)checkboxOutOfPocket.Image == "checked.png")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
					_viewModelInstance.AccumulatorsHeaderList.Clear();
					var outOfPocketGroups = new ObservableCollection<AccumulatorsModel>();

					foreach (var memberGroup in _viewModelInstance.AccumulatorsDataList)
					{
						AccumulatorsModel payload = new AccumulatorsModel
						{
							FullName = memberGroup.FullName,
							IsFamily = _viewModelInstance.IsFamily,
							IsAllEnrollee = _viewModelInstance.IsAllEnrollee,
						};
						// Same filter as the deductible branch, matching "out of pocket" in any
						// case.
						var opList = memberGroup.Where(m => !string.IsNullOrEmpty(m.AccumulationType) && m.AccumulationType.ToLower() == "out of pocket").ToList();
						opList = new List<AccumulatorItem>(opList.Distinct().ToList());
						payload.AddRange(opList);
						outOfPocketGroups.Add(payload);
					}

					outOfPocketGroups = new ObservableCollection<AccumulatorsModel>(outOfPocketGroups.Distinct().ToList());
					_viewModelInstance.AccumulatorsHeaderList.AddRange(outOfPocketGroups);
				});
            }
            else if ((string)checkboxDeductible.Image == "unchecked.png" && (string)checkboxOutOfPocket.Image == "unchecked.png")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
					// With both boxes unchecked the header list is simply emptied.
					_viewModelInstance.AccumulatorsHeaderList.Clear();
				});
            }
            else if ((string)checkboxDeductible.Image == "checked.png" && (string)checkboxOutOfPocket.Image == "checked.png")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
					_viewModelInstance.AccumulatorsHeaderList.Clear();
					// With both boxes checked every group is shown unfiltered, deduplicated as
					// whole groups.
					_viewModelInstance.AccumulatorsHeaderList.AddRange(new ObservableRangeCollection<AccumulatorsModel>(_viewModelInstance.AccumulatorsDataList.Distinct().ToList()));
				});
            }
        }
    }
}
