/*
 * Tests the shared Windows Forms pieces: language text, the function entry base, the search box's
 * timed event and the tab panel. Entry subclasses ndFunInterface and names PhoneForm as its
 * target. Start is expected to build PhoneForm with the entry's phone and resources, and to return
 * the same form again because SingleInstance is true. The search test pumps messages in a loop
 * until the timer event fires or three seconds pass.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PriviZo.Windows.Controls;
using PriviZo.Windows.Forms;
using Xunit;

namespace Backend.Tests
{
    public class WindowsFormsTests
    {
        [Fact]
        public void LanguageGivesTheShippedText()
        {
            ResourceInterface resources = new ResourceInterface();
            Assert.Equal("Caller Location", resources.Language.GetString("CallerLocation.Text"));
            Assert.Equal("en-US", resources.Language.CurrentLanguage.LangName);
        }

        private class PhoneForm : Form
        {
            /// <summary>
            /// Static, so it counts constructions across the whole run; only one test creates
            /// PhoneForm, so 1 is expected.
            /// </summary>
            public static int Created;
            public object Phone;
            public ResourceInterface Resources;

            /// <summary>
            /// The (phone, resources) signature matches what Start is expected to pass.
            /// </summary>
            public PhoneForm(object phone, ResourceInterface resources)
            {
                Created++;
                Phone = phone;
                Resources = resources;
            }
        }

        private class Entry : ndFunInterface
        {
            public Entry(object phone, ResourceInterface resources) { ndMobile = phone; ndResource = resources; }
            protected override Type TargetForm { get { return typeof(PhoneForm); } }
            public override Image FunctionIcon { get { return null; } }
            public override string FunctionInfo { get { return "Test.Info"; } }
            public override string FunctionText { get { return "Test.Text"; } }
            public override string[] DependDlls { get { return new string[0]; } }
            public override bool Model { get { return false; } }
            /// <summary>
            /// True, which is why the second Start call must return the first form.
            /// </summary>
            public override bool SingleInstance { get { return true; } }
            public override bool CheckiPhoneConnected { get { return false; } }
        }

        [Fact]
        public void EntryOpensItsFormOnceWithThePhoneAndResources()
        {
            object phone = new object();
            ResourceInterface resources = new ResourceInterface();
            Entry entry = new Entry(phone, resources);
            PhoneForm first = (PhoneForm)entry.Start(null);
            PhoneForm second = (PhoneForm)entry.Start(null);
            Assert.Same(first, second);
            Assert.Equal(1, PhoneForm.Created);
            Assert.Same(phone, first.Phone);
            Assert.Same(resources, first.Resources);
            first.Close();
        }

        [Fact]
        public void SearchRaisesTextChangedByTimerWithTheTypedText()
        {
            using (Form form = new Form())
            {
                // SearchTipText is set, yet Text starts empty, so the tip is not reported as typed
                // text.
                ndSearch search = new ndSearch { Timer = true, TimerInterval = 0.2, SearchTipText = "type here" };
                form.Controls.Add(search);
                form.Show();
                Assert.Equal(string.Empty, search.Text);
                string seen = null;
                search.TextChangedByTimer += delegate { seen = search.Text; };
                search.SearchText = "1390";
                Application.DoEvents();
                // Setting SearchText does not raise the event at once; only the timer does.
                Assert.Null(seen);
                // Application.DoEvents lets the form's timer run, and the three-second limit keeps
                // a missing event from hanging the test.
                DateTime until = DateTime.Now.AddSeconds(3);
                while (seen == null && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.Equal("1390", seen);
            }
        }

        [Fact]
        public void SelectingATabShowsItsPage()
        {
            TabPanel tabs = new TabPanel();
            Panel first = new Panel(), second = new Panel();
            int changes = 0;
            tabs.SelectedPageChanged += delegate { changes++; };
            tabs.Pages.Add(new TabPanelPage(first, "one"));
            tabs.Pages.Add(new TabPanelPage(second, "two"));
            // Adding the first page already selects index 0.
            Assert.Equal(0, tabs.SelectedIndex);
            tabs.SelectedIndex = 1;
            Assert.Same(tabs, second.Parent);
            Assert.True(second.Visible && !first.Visible);
            Assert.Same(second, tabs.SelectedPage.PageForm);
            // The count of 2 covers the first page becoming selected and the switch to index 1.
            Assert.Equal(2, changes);
        }
    }
}
