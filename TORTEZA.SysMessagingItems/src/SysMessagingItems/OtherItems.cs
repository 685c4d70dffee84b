namespace TORTEZA.SysMessagingItems
{
    // Mail, calendar, contact, distribution list, journal, note, task and attachment items and
    // ids: a drive reader only names them in the members it does not support.

    public class Mail
    {
    }

    public class MailID
    {
    }

    public class Attachment
    {
    }

    public class AttachmentID
    {
    }

    public class AppointmentItem
    {
    }

    public class AppointmentID
    {
    }

    public class ContactItem
    {
    }

    public class ContactID
    {
    }

    public class DistListItem
    {
    }

    public class DistributionListID
    {
    }

    public class JournalItem
    {
    }

    public class JournalID
    {
    }

    public class NoteItem
    {
    }

    public class NoteID
    {
    }

    public class TaskItem
    {
    }

    public class TaskID
    {
    }
}
