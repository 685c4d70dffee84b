// Stand-in for Google's Sheets v4 .NET client library (Google.Apis.Sheets.v4): only the types the
// writer's spreadsheet bookkeeping names. The stand-in server serves no Sheets API, so every request
// throws NotSupportedException.
using System;
using System.Collections.Generic;
using Google.Apis.Services;
using Google.Apis.Sheets.v4.Data;

namespace Google.Apis.Sheets.v4
{
    public class SheetsService : BaseClientService
    {
        public SheetsService(Initializer initializer)
            : base(initializer)
        {
            Spreadsheets = new SpreadsheetsResource();
        }

        public override string Name
        {
            get { return "sheets"; }
        }

        public class Scope
        {
            public const string Spreadsheets = "https://www.googleapis.com/auth/spreadsheets";
        }

        public virtual SpreadsheetsResource Spreadsheets { get; private set; }

        internal static NotSupportedException NotServed()
        {
            return new NotSupportedException("The Google stand-in serves no Sheets v4 API.");
        }
    }

    public class SpreadsheetsResource
    {
        public SpreadsheetsResource()
        {
            Values = new ValuesResource();
        }

        public virtual ValuesResource Values { get; private set; }

        /// <summary>
        /// The body is ignored. Every request in this stub throws NotSupportedException on Execute,
        /// where the library would send it to the Sheets API.
        /// </summary>
        public virtual CreateRequest Create(Spreadsheet body)
        {
            return new CreateRequest();
        }

        public virtual GetRequest Get(string spreadsheetId)
        {
            return new GetRequest();
        }

        public class CreateRequest
        {
            public Spreadsheet Execute()
            {
                throw SheetsService.NotServed();
            }
        }

        public class GetRequest
        {
            public Spreadsheet Execute()
            {
                throw SheetsService.NotServed();
            }
        }

        public class ValuesResource
        {
            /// <summary>
            /// The body, spreadsheet ID and range are all ignored, and Execute always throws.
            /// </summary>
            public virtual AppendRequest Append(ValueRange body, string spreadsheetId, string range)
            {
                return new AppendRequest();
            }

            public virtual GetRequest Get(string spreadsheetId, string range)
            {
                return new GetRequest();
            }

            public class AppendRequest
            {
                public enum ValueInputOptionEnum
                {
                    INPUTVALUEOPTIONUNSPECIFIED,
                    RAW,
                    USERENTERED
                }

                public enum InsertDataOptionEnum
                {
                    OVERWRITE,
                    INSERTROWS
                }

                public virtual ValueInputOptionEnum? ValueInputOption { get; set; }

                public virtual InsertDataOptionEnum? InsertDataOption { get; set; }

                public AppendValuesResponse Execute()
                {
                    throw SheetsService.NotServed();
                }
            }

            public class GetRequest
            {
                public ValueRange Execute()
                {
                    throw SheetsService.NotServed();
                }
            }
        }
    }
}

namespace Google.Apis.Sheets.v4.Data
{
    public class Spreadsheet
    {
        public virtual string SpreadsheetId { get; set; }

        public virtual SpreadsheetProperties Properties { get; set; }

        public virtual IList<Sheet> Sheets { get; set; }
    }

    public class SpreadsheetProperties
    {
        public virtual string Title { get; set; }
    }

    public class Sheet
    {
        public virtual SheetProperties Properties { get; set; }
    }

    public class SheetProperties
    {
        public virtual string Title { get; set; }

        public virtual int? SheetId { get; set; }

        public virtual string SheetType { get; set; }
    }

    public class ValueRange
    {
        public virtual IList<IList<object>> Values { get; set; }
    }

    public class AppendValuesResponse
    {
    }
}
