// Stand-in for DevComponents.Editors.DateTimeAdv.DateTimeInput (DotNetBar): a DateTimePicker
// whose MonthCalendar settings hold the Today and Clear button choices; the plain drop-down
// calendar has no Clear button and always marks today, so they change nothing here.
using System.Windows.Forms;

namespace DevComponents.Editors.DateTimeAdv
{
    public class MonthCalendarItem
    {
        public bool TodayButtonVisible { get; set; }
        public bool ClearButtonVisible { get; set; }
    }

    public class DateTimeInput : DateTimePicker
    {
        private readonly MonthCalendarItem m_MonthCalendar = new MonthCalendarItem();

        public MonthCalendarItem MonthCalendar
        {
            get { return m_MonthCalendar; }
        }
    }
}
