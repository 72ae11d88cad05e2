using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;

namespace CallstoLeadsApp.Shared.ViewModels
{
    public class CallHistoryViewModel : INotifyPropertyChanged
    {
        private readonly ICallListenerService _callListenerService;
        private readonly ILeadApiService _leadApiService;

        public ObservableCollection<CallHistoryModel> CallHistory { get; set; }
        public ObservableCollection<CallHistoryModel> FilteredCallHistory { get; set; }

        private CallHistoryFilterModel _filter;
        public CallHistoryFilterModel Filter
        {
            get => _filter;
            set
            {
                _filter = value;
                OnPropertyChanged();
                ApplyFilters();
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        public CallHistoryViewModel(ICallListenerService callListenerService, ILeadApiService leadApiService)
        {
            _callListenerService = callListenerService;
            _leadApiService = leadApiService;
            CallHistory = new ObservableCollection<CallHistoryModel>();
            FilteredCallHistory = new ObservableCollection<CallHistoryModel>();
            _filter = new CallHistoryFilterModel();
        }

        public async Task LoadCallHistoryAsync()
        {
            IsLoading = true;
            ErrorMessage = null;

            try
            {
                var history = await _callListenerService.GetCallHistoryAsync();
                // Cleared only after the fetch returns, so a failed fetch keeps the previous list.
                CallHistory.Clear();

                foreach (var call in history)
                {
                    CallHistory.Add(call);
                }

                ApplyFilters();
            }
            catch (Exception ex)
            {
                ErrorMessage = $"Error loading call history: {ex.Message}";
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Rebuilds FilteredCallHistory from CallHistory. Changing flags on the existing Filter
        /// object does not rerun this; only assigning Filter, loading, or calling this directly
        /// does.
        /// </summary>
        public void ApplyFilters()
        {
            // CallType must equal "Incoming", "Outgoing" or "Missed" exactly, and SimSlot must be
            // 1 or 2; any other value is never shown. With every type flag or every SIM flag off,
            // the list is empty.
            var filtered = CallHistory.Where(c =>
            {
                // Call type filter
                bool matchesCallType = (Filter.ShowIncoming && c.CallType == "Incoming") ||
                                      (Filter.ShowOutgoing && c.CallType == "Outgoing") ||
                                      (Filter.ShowMissed && c.CallType == "Missed");

                // SIM filter
                bool matchesSim = (Filter.ShowSim1 && c.SimSlot == 1) ||
                                 (Filter.ShowSim2 && c.SimSlot == 2);

                // Date filter
                bool matchesDate = true;
                // Dates compare by calendar day, so both ends are inclusive: a call at 23:59 on
                // the DateTo day is kept.
                if (Filter.DateFrom.HasValue)
                {
                    matchesDate = matchesDate && c.CallTime.Date >= Filter.DateFrom.Value.Date;
                }
                if (Filter.DateTo.HasValue)
                {
                    matchesDate = matchesDate && c.CallTime.Date <= Filter.DateTo.Value.Date;
                }

                return matchesCallType && matchesSim && matchesDate;
            }).ToList();

            FilteredCallHistory.Clear();
            // Newest first; calls with equal times keep their order from CallHistory.
            foreach (var item in filtered.OrderByDescending(c => c.CallTime))
            {
                FilteredCallHistory.Add(item);
            }
        }

        /// <summary>
        /// An exception returns false and sets ErrorMessage; a result with Success false also
        /// returns false but sets no message.
        /// </summary>
        public async Task<bool> CreateLeadAsync(LeadModel lead)
        {
            try
            {
                var result = await _leadApiService.CreateLeadAsync(lead);
                return result.Success;
            }
            catch (Exception ex)
            {
                ErrorMessage = $"Error creating lead: {ex.Message}";
                return false;
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
