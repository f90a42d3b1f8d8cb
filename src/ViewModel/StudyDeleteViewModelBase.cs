using System.ComponentModel;

namespace StudyDeletion.ViewModel
{
    /// <summary>
    ///  StudyDeleteViewModelBase class to have implementation of methods of
    ///  IPropertyChanged interface so that UI can sync the changes.
    /// </summary>
    public class StudyDeleteViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns whether this object has a public property
        /// with the specified name.
        /// </summary>
        public bool VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, 
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                // An unknown name returns false, so OnPropertyChanged drops the notification
                // silently instead of throwing.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Verify the property name and check the name. An empty or null name stands for
            // every property and is passed on as it is.

            if (!string.IsNullOrEmpty(propertyName) && !VerifyPropertyName(propertyName))
            {
                return;
            }

            // Get a reference to the property changed event.
            PropertyChangedEventHandler handler = PropertyChanged;

            // If subscribers exit then call them.
            if (handler != null)
            {

                // Create the event data object.
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);

                // Raise the event.
                handler(this, args);
            }
        }
    }
}
