using GaltaNia.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace GaltaNia.Controls
{
    /// <summary>
    /// This is an alternative to the official Xamarin.Forms radio buttons impelmented for our needs of 
    /// having the items read from database and passed in at run-time and to keep the type consistent 
    /// as the information passed in from our sql database.
    /// </summary>
    public class ValueTypeRadioButtonList : StackLayout
    {
        /// <summary>
        /// Stop running the logic if we already detect the initial state a check box is check or uncheck.
        /// </summary>
        bool IsCheckChangedInternally = false;

        #region Constructor

        /// <summary>
        /// The ValueTypeRadioButtonList will be represented by a Vertical StackLayout.
        /// Application developer will need to clear the Children and assgin a background
        /// color if needed as this control should be part of existing UI design and layouts.
        /// </summary>
        public ValueTypeRadioButtonList()
        {
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BuildCheckList();
        }

        #endregion

        #region Logic

        /// <summary>
        /// This build up the user interface display of the list of items.
        /// </summary>
        void BuildCheckList()
        {
            Children.Clear();
            // With no data source, the control stays empty. The constructor always takes this
            // path, because no source has been set yet.
            if (DataSource != null)
            {
                TableView tableView = new TableView()
                {
                    BackgroundColor = Color.White,
                    Margin = 0,
                    Intent = TableIntent.Settings,
                };

                var tableSection = new TableSection() { Title = string.Empty };
                foreach (var each in DataSource)
                {
                    // Items with a blank description get the compact label-only cell; all other
                    // items also show their description.
                    if (String.IsNullOrWhiteSpace(each.Description))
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
        /// Logic to add the check box that plugin with description in addition to the main label.
        /// </summary>
        /// <param name="tableSection">the table section that would hold the table cells.</param>
        /// <param name="each"></param>
        private void AddCheckBoxWithDescription(TableSection tableSection, DropDownItem each)
        {
            CheckboxWithDescription checkbox = new CheckboxWithDescription
            {
                BindingContext = each
            };
            // The handler is attached before the bindings, so a Checked change raised while
            // binding is also seen.
            checkbox.PropertyChanged += CheckBox_PropertyChanged;
            checkbox.SetBinding(CheckboxWithDescription.LabelProperty, "Name", BindingMode.TwoWay);
            checkbox.SetBinding(CheckboxWithDescription.DescriptionProperty, "Description", BindingMode.TwoWay);

            ViewCell viewCell = new ViewCell();
            // The item is captured per cell, so each tap reports the row's own item.
            viewCell.Tapped += (s, e) => Cell_Tapped(s, e, each);
            viewCell.View = checkbox;
            viewCell.BindingContext = each;

            tableSection.Add(viewCell);
        }

        /// <summary>
        /// Logic to add the check box that plugin with only the main label. 
        /// The main use case concerns with design application and design issue.
        /// </summary>
        /// <param name="tableSection">the table section that would hold the table cells.</param>
        /// <param name="each"></param>
        private void AddCheckBoxWithLabel(TableSection tableSection, DropDownItem each)
        {
            CheckboxWithLabel checkbox = new CheckboxWithLabel
            {
                BindingContext = each
            };
            checkbox.PropertyChanged += CheckBox_PropertyChanged;
            checkbox.SetBinding(CheckboxWithLabel.LabelProperty, "Name", BindingMode.TwoWay);

            ViewCell viewCell = new ViewCell();
            viewCell.Tapped += (s, e) => Cell_Tapped(s, e, each);
            viewCell.View = checkbox;
            viewCell.BindingContext = each;

            tableSection.Add(viewCell);
        }

        /// <summary>
        /// Gives user a click/tap access to the entire UI area ie. user do not have to tap on the check mark.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="each"></param>
        void Cell_Tapped(object sender, EventArgs e, DropDownItem each)
        {
            var viewCell = sender as ViewCell;
            if (viewCell.View is ICheckBoxControl)
            {
                var checkbox = viewCell.View as ICheckBoxControl;
                var checkBoxDataContext = checkbox.BindingContext as DropDownItem;
                // reference equals
                if (checkBoxDataContext != null
                && (checkBoxDataContext == each))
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
            // This runs whether or not a checkbox was toggled, so tapping a checked row unchecks
            // it but still leaves it as SelectedItem.
            SelectedItem = each;
            // Value must be non-null, otherwise ToString throws.
            SelectedValue = each.Value.ToString();
        }

        /// <summary>
        /// Event firing when SetChecked is called.
        /// </summary>
        /// <param name="sender">Check box control.</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        void CheckBox_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes made by the user update the selection. When a box is unchecked, the
            // selection is cleared, even though a radio group usually keeps one choice.
            if (!IsCheckChangedInternally)
            {
                var checkbox = sender as ICheckBoxControl;
                if (checkbox != null && e.PropertyName == "Checked")
                {
                    var checkBoxDataContext = checkbox.BindingContext as DropDownItem;
                    if (checkBoxDataContext != null)
                    {
                        if (checkbox.Checked)
                        {
                            SelectedItem = checkBoxDataContext;
                            SelectedValue = checkBoxDataContext.Value.ToString();
                        }
                        else
                        {
                            SelectedItem = null;
                            SelectedValue = String.Empty;
                        }
                    }
                }
            }
        }
        #endregion

        #region Bindable Property

        /// <summary>
        /// Data source for the list under the control.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable<DropDownItem>), typeof(IEnumerable<DropDownItem>), default(IEnumerable<DropDownItem>), BindingMode.OneWay, propertyChanged: OnDataSourceChanged);
        public IEnumerable<DropDownItem> DataSource
        {
            get
            {
                return (IEnumerable<DropDownItem>)GetValue(DataSourceProperty);
            }
            set
            {
                SetValue(DataSourceProperty, value);
            }
        }

        static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as ValueTypeRadioButtonList;
            // A value that is not an IEnumerable<DropDownItem> is passed on as null and results in
            // an empty list.
            self.SetDataSource(newValue as IEnumerable<DropDownItem>);
        }

        /// <summary>
        /// Read/Write selected item.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(DropDownItem), typeof(DropDownItem), default(DropDownItem), BindingMode.OneWay, propertyChanged: OnSelectedItemChanged);
        public DropDownItem SelectedItem
        {
            get
            {
                return (DropDownItem)GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as ValueTypeRadioButtonList;
            // A value that is not a DropDownItem becomes null and clears the selection.
            self.SetSelectedItem(newValue as DropDownItem);
        }

        /// <summary>
        /// Read/Write selected value as string.
        /// </summary>
        public static readonly BindableProperty SelectedValuesProperty =
            BindableProperty.Create(nameof(SelectedValue), typeof(string), typeof(string), default(string), BindingMode.OneWay, propertyChanged: OnSelectedValueChanged);
        public string SelectedValue
        {
            get
            {
                return (string)GetValue(SelectedValuesProperty);
            }
            set
            {
                SetValue(SelectedValuesProperty, value);
            }
        }

        static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as ValueTypeRadioButtonList;
            // Convert.ToString turns null into an empty string, which SetSelectedValue treats as
            // clearing the selection.
            self.SetSelectedValue(Convert.ToString(newValue));
        }

        /// <summary>
        /// The value type of the selected item
        /// </summary>
        public static readonly BindableProperty ValueTypeProperty =
            BindableProperty.Create(nameof(ValueType), typeof(string), typeof(string), default(string), BindingMode.OneWay, propertyChanged: OnValueTypeChanged);
        public string ValueType
        {
            get
            {
                return (string)GetValue(ValueTypeProperty);
            }
            set
            {
                SetValue(ValueTypeProperty, value);
            }
        }

        static void OnValueTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as ValueTypeRadioButtonList;
            self.SetValueType(Convert.ToString(newValue));
        }

        #endregion

        #region Public

        /// <summary>
        /// Set the type of the selected item.
        /// </summary>
        /// <param name="valueType"></param>
        public void SetValueType(string valueType)
        {
            // Setting the same value again raises no change, so this does not loop through
            // OnValueTypeChanged.
            this.ValueType = valueType;
        }

        /// <summary>
        /// Set the data source.
        /// </summary>
        /// <param name="dataSource"></param>
        public void SetDataSource(IEnumerable<DropDownItem> dataSource)
        {
            // Assigning DataSource here re-enters OnDataSourceChanged, which calls back into this
            // method; the list is rebuilt and the selection cleared on each pass.
            this.DataSource = dataSource;
            BuildCheckList();
            // The selection is cleared after rebuilding because the new cells hold new items, so
            // an earlier SelectedItem would match none of them.
            SelectedItem = null;
            SelectedValue = String.Empty;
        }

        /// <summary>
        /// Set the selected item.
        /// </summary>
        /// <param name="item">DropDownItem</param>
        public void SetSelectedItem(DropDownItem item)
        {
            this.SelectedItem = item;
            this.SelectedValue = item != null ? item.Value.ToString() : String.Empty;
            UpdateCheckBoxes();
        }

        /// <summary>
        /// Set the selected value as string.
        /// </summary>
        /// <param name="value">String</param>
        public void SetSelectedValue(string value)
        {
            // Setting SelectedValue re-enters this method through OnSelectedValueChanged. The
            // bindable property raises no change for an equal value, so the recursion stops.
            this.SelectedValue = value;
            if (String.IsNullOrWhiteSpace(value))
            {
                SelectedItem = null;
            }
            else
            {
                // Values are compared as strings. For example, an int value 5 matches "5". If
                // nothing matches, or there is no data source yet, SelectedItem becomes null.
                SelectedItem = DataSource?.Where(c => Convert.ToString(c.Value) == value).FirstOrDefault();
            }

            UpdateCheckBoxes();
        }

        private void UpdateCheckBoxes()
        {
            // This flag stays set while checkboxes are changed in code, so
            // CheckBox_PropertyChanged ignores those changes and does not overwrite the selection
            // being applied.
            IsCheckChangedInternally = true;
            foreach (var view in Children)
            {
                if (view is TableView)
                {
                    var tableView = (TableView)view;
                    if (tableView.Root.Count > 0)
                    {
                        // Only the first section is scanned, because BuildCheckList always adds
                        // exactly one section.
                        foreach (ViewCell cell in tableView.Root[0])
                        {
                            if (cell.View is ICheckBoxControl)
                            {
                                var checkbox = cell.View as ICheckBoxControl;
                                var checkBoxDataContext = checkbox.BindingContext as DropDownItem;
                                if (checkBoxDataContext != null)
                                {
                                    // Items are compared by reference, so only the exact instance
                                    // from DataSource counts as selected. An equal copy from
                                    // elsewhere leaves every box unchecked.
                                    var isSelected = (checkBoxDataContext == SelectedItem);
                                    // SetChecked is called only when the state differs, which
                                    // keeps the number of property-change events down.
                                    if (isSelected != checkbox.Checked)
                                    {
                                        checkbox.SetChecked(isSelected);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            IsCheckChangedInternally = false;
        }

        #endregion
    }
}
