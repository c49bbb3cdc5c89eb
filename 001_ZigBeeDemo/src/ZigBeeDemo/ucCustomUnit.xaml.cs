/*
 * Dialog that turns a value typed against one of nine pressure units into a per-kPa coefficient.
 * Each coefficientList entry is the amount of the matching unitList unit in 1 kPa (kPa is 1, MPa
 * is 0.001). Switching units rescales the typed value through kPa, and OK stores the reciprocal of
 * the typed value expressed in kPa.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZigBeeDemo.Properties;

namespace ZigBeeDemo
{
    /// <summary>
    /// Interaction logic for CustomUnit.xaml
    /// </summary>
    public partial class CustomUnit : Window
    {
        public string Coefficient
        {
            get { return _coefficient; }
            set { _coefficient = value; }
        }
        private string _coefficient = null;
        /// <summary>
        /// Index of the unit the text is currently expressed in. The selection handler needs this
        /// old unit after the combo has already changed.
        /// </summary>
        private int currentUnitIndex = 0;
        private List<string> unitList = new List<string>() { "kPa", "MPa", "psi", "bar", "mbar", "inHg", "mmHg", "inH2O", "kgf/cm2" };
        private List<double> coefficientList = new List<double>() { 1, 0.001, 0.1450377, 0.01, 10, 0.2952998, 7.500615758, 4.01463, 0.010197 };
        public CustomUnit()
        {
            InitializeComponent();
        }
        public CustomUnit(string coefficient)
        {
            InitializeComponent();
            cboUnits.ItemsSource = unitList;
            cboUnits.SelectedIndex = 0;
            Coefficient = coefficient;
            txtCoefficient.Text = Coefficient;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            double coe = 0;
            if (double.TryParse(txtCoefficient.Text, out coe) && cboUnits.SelectedIndex != -1 && coe != 0)
            {
                // Dividing the typed value by its unit's coefficient gives kPa, and the reciprocal
                // of that is stored. For example, 2 in kPa gives 1 / (2 / 1) = 0.5. Zero is
                // rejected first because it would be divided by.
                Coefficient = (1 / (coe / coefficientList[cboUnits.SelectedIndex])).ToString();
                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show(ZigBeeDemo.Properties.Resources.CustomUnit_Invalid, ZigBeeDemo.Properties.Resources.ErrorTitle,MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void cboUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtCoefficient.Text))
            {
                txtCoefficient.Text = string.Empty;
            }
            else
            {
                double coe = 0;
                if (double.TryParse(txtCoefficient.Text, out coe))
                {
                    // Converts from the old unit to kPa, then to the new unit. For example, 100 in
                    // kPa switched to MPa becomes 100 / 1 * 0.001 = 0.1.
                    txtCoefficient.Text = ((coe / coefficientList[currentUnitIndex]) * coefficientList[cboUnits.SelectedIndex]).ToString();
                }
            }
            currentUnitIndex = cboUnits.SelectedIndex;
        }

    }
}
