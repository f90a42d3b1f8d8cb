/*
 * Code-behind for the study deletion window; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace StudyDeletion.View
{
    /// <summary>
    /// StudyDeleteView.xaml の相互作用ロジック
    /// </summary>
    public partial class StudyDeleteView : Window
    {
        public StudyDeleteView()
        {
            InitializeComponent();
        }
    }
}
