// Stand-in for the Acr.UserDialogs plugin (not served here): only the members that DRAREZA calls.
// The host (a phone's platform package, here example/ or a test) sets UserDialogs.Instance.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Toast(string message, TimeSpan? dismissTimer = null);
        void ShowLoading(string title = null);
        void HideLoading();
        void DatePrompt(DatePromptConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public class DatePromptConfig
    {
        public Action<DatePromptResult> OnAction { get; set; }
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public DateTime? SelectedDate { get; set; }
        public bool IsCancellable { get; set; }
        public string CancelText { get; set; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }
        public DateTime SelectedDate { get; }
    }
}
