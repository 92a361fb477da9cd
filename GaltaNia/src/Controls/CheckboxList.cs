/*
 * A vertical layout that shows each DropDownItem from DataSource as a labelled checkbox in a
 * one-section TableView. It keeps three bindable properties in step: DataSource, SelectedItems and
 * the comma-joined SelectedValues. Setting DataSource rebuilds the rows and clears the selection.
 * Setting either selection property derives the other one and pushes the result onto the
 * checkboxes through UpdateCheckBoxes. Taps and checkbox changes go the other way: they edit a
 * copy of SelectedItems, matching items by Value, and write both properties back.
 */
namespace GaltaNia.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Xamarin.Forms;

    public class CheckboxList : StackLayout
    {
        /// <summary>
        /// Two-way property whose change callback runs SetDataSource, so assigning a new source
        /// rebuilds the rows and resets the selection.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable<DropDownItem>), typeof(IEnumerable<DropDownItem>), null, BindingMode.TwoWay, null, OnDataSourceChanged);

        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(IEnumerable<DropDownItem>), typeof(IEnumerable<DropDownItem>), null, BindingMode.TwoWay, null, OnSelectedItemsChanged);

        /// <summary>
        /// Comma-joined Values of the selected items; items with Values "2" and "5" give "2,5".
        /// </summary>
        public static readonly BindableProperty SelectedValuesProperty =
            BindableProperty.Create(nameof(SelectedValues), typeof(string), typeof(string), null, BindingMode.TwoWay, null, OnSelectedValuesChanged);

        /// <summary>
        /// Set only while UpdateCheckBoxes runs, so CheckBox_PropertyChanged skips check changes
        /// made by code and does not rewrite the selection from them.
        /// </summary>
        private bool IsCheckChangedInternally;

        public IEnumerable<DropDownItem> DataSource
        {
            get => (IEnumerable<DropDownItem>)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public IEnumerable<DropDownItem> SelectedItems
        {
            get => (IEnumerable<DropDownItem>)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public string SelectedValues
        {
            get => (string)GetValue(SelectedValuesProperty);
            set => SetValue(SelectedValuesProperty, value);
        }

        /// <summary>
        /// Holds the section made by the latest BuildCheckList; each rebuild replaces it.
        /// </summary>
        public TableSection TableSection { get; set; }

        public CheckboxList()
            : base()
        {
            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.StartAndExpand;

            // DataSource has no default value here, so this only clears Children; the rows appear
            // once DataSource is assigned.
            BuildCheckList();
        }

        private void BuildCheckList()
        {
            // Clearing first drops the previous table and its checkboxes, so a rebuild never shows
            // two tables.
            Children.Clear();

            if (DataSource != null)
            {
                var tableView = new TableView()
                {
                    BackgroundColor = Color.White,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                tableView.Intent = TableIntent.Settings;

                TableSection = new TableSection
                {
                    Title = GaltaNia.Resources.Global.YouCanSelectMultipleOptions
                };

                // One ViewCell per item, with both the cell and its checkbox bound to the item, so
                // handlers can get back from either to the item.
                foreach (var each in DataSource)
                {
                    var checkBox = new CheckboxWithLabel
                    {
                        BindingContext = each,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    checkBox.PropertyChanged += CheckBox_PropertyChanged;
                    checkBox.SetBinding(CheckboxWithLabel.LabelProperty, nameof(DropDownItem.Name), BindingMode.OneWay);

                    var cell = new ViewCell();
                    // The lambda captures this row's item and passes it on, since the ViewCell
                    // Tapped event carries no item.
                    cell.Tapped += (s, e) =>
                    {
                        Cell_Tapped(s, e, each);
                    };
                    cell.View = checkBox;
                    cell.BindingContext = each;
                    TableSection.Add(cell);
                }

                tableView.Root.Add(TableSection);
                Children.Add(tableView);
            }
        }

        private void Cell_Tapped(object sender, EventArgs e, DropDownItem each)
        {
            var cell = (ViewCell)sender;
            if (cell.View is CheckboxWithLabel)
            {
                var cb = (CheckboxWithLabel)cell.View;
                var dataItem = cb.BindingContext as DropDownItem;
                if (dataItem != null)
                {
                    // Works on a copy; assigning the new list at the end gives the bindable
                    // property a new value and raises its callback.
                    var _selectedItems = SelectedItems.ToList();
                    if (dataItem == each)
                    {
                        if (cb.Checked)
                        {
                            // Removal matches by Value, so every selected entry sharing this
                            // item's Value is dropped, not just the same instance.
                            _selectedItems = _selectedItems.Where(c => c.Value != dataItem.Value).ToList();
                            cb.SetChecked(false);
                        }
                        else
                        {
                            cb.SetChecked(true);
                            // The Value check keeps one entry per Value when the item is checked
                            // again.
                            if (_selectedItems.Any(c => c.Value == dataItem.Value) == false)
                            {
                                _selectedItems.Add(dataItem);
                            }
                            cb.SetChecked(true);
                        }
                    }

                    SelectedItems = _selectedItems;
                    // Rebuilds the string from the updated list; unchecking "5" from items "2","5"
                    // leaves "2".
                    SelectedValues = string.Join(",", SelectedItems.Select(c => c.Value));
                }
            }
        }

        private void CheckBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // just update if the user changes the a checkbox
            if (IsCheckChangedInternally == false)
            {
                var checkBox = sender as CheckboxWithLabel;
                if (checkBox != null)
                {
                    if (e.PropertyName == nameof(CheckboxWithLabel.Checked))
                    {
                        // Same copy-and-reassign approach as Cell_Tapped, but driven by the
                        // checkbox's own Checked change.
                        var _selectedItems = SelectedItems.ToList();
                        var dataItem = checkBox.BindingContext as DropDownItem;
                        if (dataItem != null)
                        {
                            if (checkBox.Checked)
                            {
                                if (_selectedItems.Any(c => c.Value == dataItem.Value) == false)
                                {
                                    _selectedItems.Add(dataItem);
                                }
                            }
                            else
                            {
                                _selectedItems = _selectedItems.Where(c => c.Value != dataItem.Value).ToList();
                            }
                        }
                        // Runs even when the BindingContext is not a DropDownItem, writing the
                        // list back unchanged.
                        SelectedItems = _selectedItems;
                        SelectedValues = string.Join(",", SelectedItems.Select(c => c.Value));
                    }
                }
            }
        }

        private static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CheckboxList).SetDataSource(newValue as IEnumerable<DropDownItem>);
        }

        private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CheckboxList).SetSelectedItems(newValue as IEnumerable<DropDownItem>);
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, which SetSelectedValues treats as
        /// clearing the selection.
        /// </summary>
        private static void OnSelectedValuesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CheckboxList).SetSelectedValues(Convert.ToString(newValue));
        }

        public void SetDataSource(IEnumerable<DropDownItem> dataSource)
        {
            // When called from the change callback, the value is already stored, so this
            // assignment does not raise the callback again.
            this.DataSource = dataSource;
            this.BuildCheckList();
            // After a rebuild, no old selection carries over: the items become an empty array and
            // the values an empty string.
            this.SelectedItems = new DropDownItem[] { };
            this.SelectedValues = string.Empty;
        }

        public void SetSelectedItems(IEnumerable<DropDownItem> items)
        {
            this.SelectedItems = items;
            // The string is derived after the items are stored, so both properties describe the
            // same selection before the checkboxes are synced.
            this.SelectedValues = string.Join(",", this.SelectedItems.Select(c => c.Value));
            this.UpdateCheckBoxes();
        }

        public void SetSelectedValues(string values)
        {
            this.SelectedValues = values;
            // Null, empty or whitespace-only input means nothing is selected.
            if (string.IsNullOrWhiteSpace(values))
            {
                this.SelectedItems = new DropDownItem[] { };
            }
            else
            {
                var tokens = values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Only tokens that match a Value in DataSource become selected items, so unknown
                // values are dropped. With values "2,,5", empty entries are removed and the tokens
                // are "2" and "5". With no DataSource yet, nothing is selected.
                this.SelectedItems = (this.DataSource ?? Enumerable.Empty<DropDownItem>())
                        .Where(c => tokens.Contains(c.Value)).ToArray();
            }
            // Sync the checkboxes to the newly derived SelectedItems.
            this.UpdateCheckBoxes();
        }

        /// <summary>
        /// Sets each checkbox to match SelectedItems by Value, under the IsCheckChangedInternally
        /// guard so the changes are not read back as user edits.
        /// </summary>
        private void UpdateCheckBoxes()
        {
            this.IsCheckChangedInternally = true;
            foreach (View view in Children)
            {
                if (view is TableView)
                {
                    TableView tableView = (TableView)view;
                    if (tableView.Root.Count > 0)
                    {
                        // Only the first section is read, which is the single section
                        // BuildCheckList adds.
                        foreach (ViewCell cell in tableView.Root[0])
                        {
                            if (cell.View is CheckboxWithLabel)
                            {
                                CheckboxWithLabel checkBox = (CheckboxWithLabel)cell.View;
                                var dataItem = checkBox.BindingContext as DropDownItem;
                                if (dataItem != null)
                                {
                                    var itemInList = SelectedItems.Any(c => c.Value == dataItem.Value);
                                    // A box is changed only when its state differs from the
                                    // selection, so boxes already correct are left alone.
                                    if (itemInList != checkBox.Checked)
                                    {
                                        checkBox.SetChecked(itemInList);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Cleared after the loop so later user changes are handled again by
            // CheckBox_PropertyChanged.
            this.IsCheckChangedInternally = false;
        }
    }
}
