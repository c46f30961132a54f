using System;
using System.Collections.Generic;
using PriviZo.Mobile.iPhone;

namespace PhoneData
{
    /// <summary>
    /// The phone data library's example: lists the contacts of the phone folder named by
    /// PRIVIZO_IPHONE with their numbers, and counts its messages, notes and calls.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            iPhoneInterface iphone = new iPhoneInterface();
            if (!iphone.IsConnected)
            {
                Console.WriteLine("No phone: set PRIVIZO_IPHONE to a phone folder.");
                return 1;
            }

            AddressBookDB addressBook = AddressBookDB.GetInstance(iphone);
            foreach (KeyValuePair<int, string> person in addressBook.GetPersonName(1, false))
            {
                Console.WriteLine("{0}\t{1}", addressBook.GetPersonName(person.Key), string.Join(", ", addressBook.GetPhoneNumber(person.Key).ToArray()));
            }
            Console.WriteLine("{0} messages", SmsDB.GetInstance(iphone).Reload() ? SmsDB.GetInstance(iphone).GetMessages().Rows.Count : 0);
            Console.WriteLine("{0} notes", NotesDB.GetInstance(iphone).Reload() ? NotesDB.GetInstance(iphone).GetNotes().Rows.Count : 0);
            Console.WriteLine("{0} calls", CallHistoryDB.GetInstance(iphone).Reload() ? CallHistoryDB.GetInstance(iphone).GetCalls().Rows.Count : 0);
            return 0;
        }
    }
}
