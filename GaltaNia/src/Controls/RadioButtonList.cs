/*
 * Shows a bindable list of DropDownItem entries as one settings-style table of checkbox rows and
 * keeps a single selection, exposed both as the item and as its Value text. Setting DataSource
 * rebuilds the rows and clears the selection. Setting SelectedItem or SelectedValue fills in the
 * other and then re-syncs the checkboxes so only the matching row stays checked. User input
 * arrives as a row tap or as a checkbox's own Checked change, and both end by writing SelectedItem
 * and SelectedValue, which routes back through the same change callbacks. A shared flag stops the
 * checkbox updates made during that re-sync from being read as user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// Vertical stack whose only child, when there is data, is the table built by BuildCheckList.
    /// </summary>
    public class RadioButtonList : StackLayout
    {
        /// <summary>
        /// The change callback rebuilds the rows; a null list leaves the control empty.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
            propertyName: "DataSource",
            returnType: typeof(IEnumerable<DropDownItem>),
            declaringType: typeof(IEnumerable<DropDownItem>),
            defaultValue: default(IEnumerable<DropDownItem>),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnDataSourceChanged);

        /// <summary>
        /// Holds the selected DropDownItem, which UpdateCheckBoxes compares with each row's item
        /// using ==.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            propertyName: "SelectedItem",
            returnType: typeof(DropDownItem),
            declaringType: typeof(DropDownItem),
            defaultValue: default(DropDownItem),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// Registered under the name SelectedValue, so bindings use that name; it holds the
        /// selected item's Value as text, with an empty string for no selection.
        /// </summary>
        public static readonly BindableProperty SelectedValuesProperty = BindableProperty.Create(
            propertyName: "SelectedValue",
            returnType: typeof(string),
            declaringType: typeof(string),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnSelectedValueChanged);

        public IEnumerable<DropDownItem> DataSource
        {
            set { SetValue(DataSourceProperty, value); }
            get { return (IEnumerable<DropDownItem>)GetValue(DataSourceProperty); }
        }

        public DropDownItem SelectedItem
        {
            set { SetValue(SelectedItemProperty, value); }
            get { return (DropDownItem)GetValue(SelectedItemProperty); }
        }

        public string SelectedValue
        {
            set { SetValue(SelectedValuesProperty, value); }
            get { return (string)GetValue(SelectedValuesProperty); }
        }

        /// <summary>
        /// With no DataSource yet, building here only clears Children; rows appear once DataSource
        /// is set.
        /// </summary>
        public RadioButtonList()
        {
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            BuildCheckList();
        }

        /// <summary>
        /// Replaces all children with a fresh table, so earlier rows and their handlers are
        /// dropped; with a null DataSource the control is left empty.
        /// </summary>
        private void BuildCheckList()
        {
            Children.Clear();

            if (DataSource != null)
            {
                var tableView = new TableView()
                {
                    BackgroundColor = Color.White,
                    Margin = 0
                };

                tableView.Intent = TableIntent.Settings;

                var root = new TableRoot();

                // All rows go into this single section, which UpdateCheckBoxes reaches as Root[0].
                var tableSection = new TableSection();
                tableSection.Title = string.Empty;

                foreach (var each in DataSource)
                {
                    // Items with a blank description get the label-only row; others get a row that
                    // also shows the description.
                    if (string.IsNullOrWhiteSpace(each.Description))
                    {
                        AddCheckBoxWithLabel(tableSection, each);
                    }
                    else
                    {
                        AddCheckBoxWithDescription(tableSection, each);
                    }
                }

                tableView.Root.Add(tableSection);

                Children.Add(tableView);
            }
        }

        /// <summary>
        /// Both the view and the cell carry the item as BindingContext: the view's bindings read
        /// Name and Description from it, and the tap and check handlers use it to know which item
        /// the row stands for.
        /// </summary>
        private void AddCheckBoxWithDescription(TableSection tableSection, DropDownItem each)
        {
            CheckboxWithDescription checkboxWithDescription = new CheckboxWithDescription()
            {
                BindingContext = each
            };

            checkboxWithDescription.PropertyChanged += CheckBox_PropertyChanged;

            checkboxWithDescription.SetBinding(CheckboxWithDescription.LabelProperty, "Name", BindingMode.TwoWay);
            checkboxWithDescription.SetBinding(CheckboxWithDescription.DescriptionProperty, "Description", BindingMode.TwoWay);

            var viewCell = new ViewCell();

            // The lambda captures this row's item so the shared tap handler knows which item was
            // tapped.
            viewCell.Tapped += (s, e) =>
            {
                Cell_Tapped(s, e, each);
            };

            viewCell.View = checkboxWithDescription;
            viewCell.BindingContext = each;
            tableSection.Add(viewCell);
            
        }

        private void AddCheckBoxWithLabel(TableSection tableSection, DropDownItem each)
        {
            CheckboxWithLabel checkboxWithDescription = new CheckboxWithLabel()
            {
                BindingContext = each
            };
            checkboxWithDescription.PropertyChanged += CheckBox_PropertyChanged;

            checkboxWithDescription.SetBinding(CheckboxWithLabel.LabelProperty, "Name", BindingMode.TwoWay);

            var viewCell = new ViewCell();

            viewCell.Tapped += (s, e) =>
            {
                Cell_Tapped(s, e, each);
            };

            viewCell.View = checkboxWithDescription;
            viewCell.BindingContext = each;
            tableSection.Add(viewCell);
        }

        /// <summary>
        /// Flips the tapped row's checkbox and then makes the tapped item the selection. Flipping
        /// can raise the checkbox's Checked change, which CheckBox_PropertyChanged turns into a
        /// selection or a clear; the final two assignments override that, so the tapped item ends
        /// up selected even when the tap unchecked it, and the SelectedItem callback then re-syncs
        /// every row.
        /// </summary>
        void Cell_Tapped(object sender, EventArgs e, DropDownItem each)
        {
            if (sender is ViewCell viewCell)
            {
                if (viewCell.View is ICheckBoxControl checkbox)
                {
                    var item = checkbox.BindingContext as DropDownItem;

                    // Only acts when the cell's view is bound to the same item the tap was
                    // registered for.
                    if (item != null && item == each)
                    {
                        if (checkbox.Checked)
                        {
                            checkbox.SetChecked(false);
                        }
                        else
                        {
                            checkbox.SetChecked(true);
                        }                          
                    }
                }
            }

            SelectedItem = each;
            SelectedValue = each.Value.ToString();
        }

        /// <summary>
        /// Turns a user's check or uncheck into a selection change; unchecking a row clears the
        /// selection to null and an empty value.
        /// </summary>
        void CheckBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipped while UpdateCheckBoxes runs; otherwise unchecking the previously selected
            // row during a re-sync would clear the selection just made.
            if (!IsCheckChangedInternally)
            {
                if (sender is ICheckBoxControl checkBox)
                {
                    if (e.PropertyName == "Checked")
                    {
                        var item = checkBox.BindingContext as DropDownItem;

                        if (item != null)
                        {
                            if (checkBox.Checked)
                            {
                                SelectedItem = item;
                                SelectedValue = item.Value.ToString();
                            }
                            else
                            {
                                SelectedItem = null;
                                SelectedValue = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These callbacks run after a bindable property's value changes and forward to the public
        /// setters; the cast assumes the property belongs to a RadioButtonList.
        /// </summary>
        static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RadioButtonList;
            view.SetDataSource(newValue as IEnumerable<DropDownItem>);
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RadioButtonList;
            view.SetSelectedItem(newValue as DropDownItem);
        }

        static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RadioButtonList;
            view.SetSelectedValue(Convert.ToString(newValue));
        }

        /// <summary>
        /// Called from the DataSource callback, where DataSource already holds dataSource, so the
        /// reassignment stores an equal value. Clearing the selection afterwards means an item
        /// chosen in the old list is not carried into a new list.
        /// </summary>
        public void SetDataSource(IEnumerable<DropDownItem> dataSource)
        {
            DataSource = dataSource;
            BuildCheckList();
            SelectedItem = null;
            SelectedValue = string.Empty;
        }

        /// <summary>
        /// Derives the value text from the item, for example an item whose Value is 3 gives "3",
        /// and a null item gives an empty string; it then re-checks the rows.
        /// </summary>
        public void SetSelectedItem(DropDownItem item)
        {
            SelectedItem = item;
            SelectedValue = item != null ? item.Value.ToString() : string.Empty;
            UpdateCheckBoxes();
        }

        /// <summary>
        /// Looks up the first DataSource item whose Value, as text, equals value; a blank value, a
        /// null DataSource or no match leaves SelectedItem null.
        /// </summary>
        public void SetSelectedValue(string value)
        {
            SelectedValue = value;

            if (string.IsNullOrWhiteSpace(value))
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = DataSource?.Where(c => Convert.ToString(c.Value) == value).FirstOrDefault();
            } 

            UpdateCheckBoxes();
        }

        /// <summary>
        /// True only while UpdateCheckBoxes runs, marking checkbox changes as made by the code
        /// rather than the user.
        /// </summary>
        bool IsCheckChangedInternally = false;

        /// <summary>
        /// Checks the row whose item equals SelectedItem and unchecks the rest, touching only rows
        /// whose state differs; it reads just the first table section, the only one BuildCheckList
        /// creates.
        /// </summary>
        void UpdateCheckBoxes()
        {
            IsCheckChangedInternally = true;

            foreach (var view in Children)
            {
                if (view is TableView)
                {
                    var tableView = (TableView)view;
                    if (tableView.Root.Count > 0)
                    {
                        foreach (ViewCell viewCell in tableView.Root[0])
                        {
                            if(viewCell.View is ICheckBoxControl checkbox)
                            {
                                var item = checkbox.BindingContext as DropDownItem;

                                if (item != null)
                                {
                                    bool isChecked = item == SelectedItem;
                                    if (isChecked != checkbox.Checked)
                                        checkbox.SetChecked(isChecked);
                                }
                            }
                        }
                    }
                }
            }

            IsCheckChangedInternally = false;
        }
    }
}
