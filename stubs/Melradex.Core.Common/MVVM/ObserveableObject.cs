// Stand-in for the maker's libraries: the base class of bindable objects.
using System.ComponentModel;

namespace Melradex.Core.Common.MVVM
{
    public class ObserveableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
