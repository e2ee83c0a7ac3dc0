/*
 * Drives the simulator's main window end to end: each test writes a slave list into MBSim.Default,
 * then WithForm queues the test onto one long-lived STA thread, where it builds and shows a
 * FormMain and rethrows any failure on the test thread. The tests reach private controls and
 * fields by reflection through Get and Raise, answer modal windows in advance with Answer, and
 * pump messages with WaitUntil while the form's background listener works. Network tests act as a
 * Modbus TCP master through Request and IsListening, and stop the listener with StopWorker before
 * the form is disposed. Ports differ from test to test.
 */
using ModbusNetworkSimulator;
using ModbusNetworkSimulator.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace ModbusNetworkSimulator.Tests
{
    /// <summary>
    /// One test a job, each driving FormMain through its own controls and handlers on a UI thread
    /// of its own, with the settings set first.
    /// </summary>
    public class FormMainTests
    {
        /// <summary>
        /// Created when the class is first used. Every WithForm call adds its work here, and the
        /// single UI thread runs the items one at a time in the order they were added.
        /// </summary>
        private static readonly BlockingCollection<Action> uiWork = StartUiThread();

        [Fact]
        public void Start_ListsTheSlavesKeptInTheSettings()
        {
            // The form is built after this, so the grid must show exactly these two slaves. The
            // timeout is stored but has no column.
            KeepSlaves((1, 15101, 0), (7, 15102, 3));
            WithForm(form =>
            {
                var grid = Get<RadGridView>(form, "radGridViewSimulator");
                Assert.Equal(2, grid.Rows.Count);
                // The third cell holds the text "edit". ClickEdit's column index 2 points at that
                // cell.
                Assert.Equal(new object[] { 7, 15102, "edit" }, grid.Rows[1].Cells.Select(cell => cell.Value));
                Assert.Equal(new[] { "Slave Address", "Port", "Edit" }, grid.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText));
                // No slave is picked yet, so the configuration panel starts disabled until an edit
                // click.
                Assert.False(Get<Panel>(form, "configurationpPanel").Enabled);
                Assert.Equal(new[] { "File", "About", "RESET" }, Get<RadMenu>(form, "radMenu1").Items.Cast<ToolStripItem>().Select(item => item.Text));
            });
        }

        [Fact]
        public void AddNewSlave_AddsTheRowAndKeepsTheSlave()
        {
            KeepSlaves();
            WithForm(form =>
            {
                var grid = Get<RadGridView>(form, "radGridViewSimulator");
                // Answer must be armed before the click, because PerformClick blocks while the add
                // dialog is modal. Cancelling must leave the grid empty.
                Answer("Cancel");
                Get<Button>(form, "buttonAddNewSlave").PerformClick();
                Assert.Equal(0, grid.Rows.Count);

                // Fill puts 9 in the first number box and 15111 in the second before OK is
                // pressed.
                Answer("OK", dialog => Fill(dialog, 9, 15111));
                Get<Button>(form, "buttonAddNewSlave").PerformClick();
                Assert.Equal(new object[] { 9, 15111 }, grid.Rows[0].Cells.Take(2).Select(cell => cell.Value));
            });

            // Reload drops the in-memory values and reads the stored settings, so this check
            // passes only if adding the slave saved them. The new slave gets timeout "0".
            MBSim.Default.Reload();
            Assert.Equal(new[] { "9", "15111", "0" }, new[] { MBSim.Default.SlaveAddressList, MBSim.Default.PortList, MBSim.Default.TimeOutList }.Select(list => list.Cast<string>().Single()));
        }

        [Fact]
        public void EditingACell_KeepsThePortAndRefusesAnAddressOver255()
        {
            KeepSlaves((1, 15121, 0));
            WithForm(form =>
            {
                DataGridView grid = Get<RadGridView>(form, "radGridViewSimulator");
                // Column 1 is the port. The new port is expected in the settings right after
                // EndEdit, with no save click.
                EditCell(grid, 1, "15122");
                Assert.Equal("15122", MBSim.Default.PortList[0]);

                StrongBox<string> message = Answer("OK");
                // The message box opens during EndEdit inside EditCell, so message.Value is filled
                // by the time EditCell returns.
                EditCell(grid, 0, "300");
                Assert.Equal("Value of the slave address should be less than 255", message.Value);
                Assert.Equal(0, grid[0, 0].Value);
                Assert.Equal("1", MBSim.Default.SlaveAddressList[0]);
            });
        }

        [Fact]
        public void EditButton_ShowsTheSlavesConfiguration()
        {
            KeepSlaves((1, 15131, 0), (4, 15132, 6));
            WithForm(form =>
            {
                // Row 1 is the second slave: address 4, port 15132, timeout 6.
                ClickEdit(form, 1);
                Assert.True(Get<Panel>(form, "configurationpPanel").Enabled);
                Assert.Equal("Slave Address-4  Port-15132", Get<Label>(form, "slaveAddressLabel").Text);
                Assert.Equal(6, Get<NumericUpDown>(form, "timeoutNumericUpDown").Value);
                var registers = Get<DataGridView>(form, "holdingRegistersDataGrid");
                // One grid row per register. The last row, 999, shows 1000 both as its number and
                // as its default value.
                Assert.Equal(1000, registers.Rows.Count);
                Assert.Equal(new object[] { 1000, 1000 }, new[] { registers[0, 999].Value, registers[1, 999].Value });
            });
        }

        [Fact]
        public void EditCellValues_WritesTheNumberIntoTheSelectedValueCells()
        {
            KeepSlaves((1, 15141, 0));
            WithForm(form =>
            {
                ClickEdit(form, 0);
                var registers = Get<DataGridView>(form, "holdingRegistersDataGrid");
                // Puts the current cell in the register-number column, whose value must stay 1
                // after the bulk edit.
                registers.CurrentCell = registers[0, 0];
                // A second header click, too, keeps the registers in their order.
                Raise(registers, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(1, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                Raise(registers, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(1, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));

                // 65535 is the top of the 16-bit register range, the same limit the save message
                // quotes.
                Answer("OK", dialog => dialog.Controls.OfType<NumericUpDown>().Single().Value = 65535);
                Get<ToolStripMenuItem>(form, "editCellValuesToolStripMenuItem").PerformClick();
                Assert.All(registers.Rows.Cast<DataGridViewRow>(), row => Assert.Equal(65535, row.Cells[1].Value));
                // Only the value column changes. Column 0 still numbers the registers from 1.
                Assert.Equal(1, registers[0, 0].Value);
            });
        }

        [Fact]
        public void Save_KeepsTheRegisterValuesAndTheTimeout()
        {
            KeepSlaves((1, 15151, 0), (2, 15152, 0));
            WithForm(form =>
            {
                ClickEdit(form, 1);
                var registers = Get<DataGridView>(form, "holdingRegistersDataGrid");
                // Changes register index 4 of the second slave in the grid only. Nothing is stored
                // until Save.
                registers[1, 4].Value = 555;
                Get<NumericUpDown>(form, "timeoutNumericUpDown").Value = 8;
                StrongBox<string> message = Answer("OK");
                Get<Button>(form, "saveButton").PerformClick();

                Assert.Equal("Configuration has been saved for the Slave Address-2 Port-15152", message.Value);
                Assert.Equal(new[] { "0", "8" }, MBSim.Default.TimeOutList.Cast<string>());
                // HoldingRegisters keeps one list per slave row. Index 4 of the untouched first
                // slave still holds its default 5, so only the edited slave took 555.
                var holdingRegisters = Get<List<List<int>>>(form, "HoldingRegisters");
                Assert.Equal(new[] { 5, 555 }, holdingRegisters.Select(list => list[4]));

                // A value that no register holds is refused, and the timeout stays as it was.
                EditCell(registers, 1, "70000");
                // Set after the bad value, so the check below shows the whole save is refused and
                // not only the register.
                Get<NumericUpDown>(form, "timeoutNumericUpDown").Value = 9;
                message = Answer("OK");
                Get<Button>(form, "saveButton").PerformClick();
                Assert.Equal("Value of the register 1 should be a number from 0 to 65535", message.Value);
                Assert.Equal(new[] { "0", "8" }, MBSim.Default.TimeOutList.Cast<string>());
            });
        }

        [Fact]
        public void StartButton_ServesEachRowOnItsPort()
        {
            KeepSlaves((1, 15161, 0), (2, 15162, 0));
            WithForm(form =>
            {
                Get<Button>(form, "buttonStart").PerformClick();
                // The worker opens its listeners asynchronously, so the test polls with connection
                // attempts instead of asserting at once.
                WaitUntil(() => IsListening(15161) && IsListening(15162));
                Assert.Equal("Modbus Simulator Started With 2 Active Nodes", Status(form)[0]);
                // Stopped here so the listener does not outlive the form that WithForm disposes.
                StopWorker(form);
            });
        }

        [Fact]
        public void StartButton_RefusesSharedPortsAnEmptyListAndASecondStart()
        {
            // Both slaves use port 15171, which Start must refuse before opening anything.
            KeepSlaves((1, 15171, 0), (2, 15171, 0));
            WithForm(form =>
            {
                StrongBox<string> message = Answer("OK");
                Get<Button>(form, "buttonStart").PerformClick();
                Assert.Equal("Two or more slaves have the same Port Number", message.Value);

                // Only the grid rows are cleared while the settings still hold two slaves, so the
                // empty-list message depends on the grid.
                Get<RadGridView>(form, "radGridViewSimulator").Rows.Clear();
                message = Answer("OK");
                Get<Button>(form, "buttonStart").PerformClick();
                Assert.Equal("Slave list is empty!", message.Value);
                // Neither refused start writes a status line.
                Assert.Empty(Status(form));
            });

            KeepSlaves((1, 15172, 0));
            WithForm(form =>
            {
                // The first start shows no message box, so no Answer is armed for it.
                Get<Button>(form, "buttonStart").PerformClick();
                StrongBox<string> message = Answer("OK");
                Get<Button>(form, "buttonStart").PerformClick();
                Assert.Equal("Process is already Running. Please stop the process to start it again", message.Value);
                Assert.Single(Status(form));
                StopWorker(form);
            });
        }

        [Fact]
        public void Master_ReadsTheRowsRegistersAfterItsTimeout()
        {
            KeepSlaves((1, 15181, 0), (5, 15182, 1));
            WithForm(form =>
            {
                Get<Button>(form, "buttonStart").PerformClick();
                WaitUntil(() => IsListening(15181) && IsListening(15182));

                // Reads two registers from address 0 of unit 1. The reply PDU is function 3, byte
                // count 4, then the big-endian values 1 and 2.
                Assert.Equal(new byte[] { 3, 4, 0, 1, 0, 2 }, Request(15181, 1, 3, 0, 0, 0, 2));
                // The second slave has timeout 1, so its reply must take at least 950 ms. The 5000
                // ms bound caps the wait.
                var watch = Stopwatch.StartNew();
                // Address bytes 3 and 232 make 1000 (3 × 256 + 232). One register is read, and its
                // value 1 comes back as 0, 1.
                Assert.Equal(new byte[] { 3, 2, 0, 1 }, Request(15182, 5, 3, 3, 232, 0, 1));
                Assert.InRange(watch.ElapsedMilliseconds, 950, 5000);
                // Three lines are expected: the start message and one per answered read. The
                // newest line sits at index 0.
                WaitUntil(() => Status(form).Count == 3);
                Assert.Equal("Read 1 holding registers from address 1000 IP: 127.0.0.1:15182 Delay: 1", Status(form)[0]);

                // Unit id 2 does not match slave address 1 on this port. The slave closes the
                // connection without a reply, and Request gives null.
                Assert.Null(Request(15181, 2, 3, 0, 0, 0, 2));
                // Lets any status update posted by the listener arrive before the count is
                // checked, which shows the refused request added none.
                Application.DoEvents();
                Assert.Equal(3, Status(form).Count);
                StopWorker(form);
            });
        }

        [Fact]
        public void StopButton_CountsDownThenFreesThePorts()
        {
            KeepSlaves((1, 15191, 0));
            WithForm(form =>
            {
                Get<Button>(form, "buttonStart").PerformClick();
                WaitUntil(() => IsListening(15191));
                // The stop click returns while a countdown window stays open, so Start is checked
                // as disabled during the countdown.
                Get<Button>(form, "buttonStop").PerformClick();

                Form countdown = Application.OpenForms.OfType<CountDownMessageBoxForm>().Single();
                Assert.Equal("Process is stopping in 5 seconds", countdown.Controls[0].Text);
                Assert.False(Get<Button>(form, "buttonStart").Enabled);
                // Waits for the countdown window to close and Start to come back. After that the
                // port must no longer accept connections.
                WaitUntil(() => countdown.IsDisposed && Get<Button>(form, "buttonStart").Enabled);
                Assert.Equal("Modbus Simulator Stopped", Status(form)[0]);
                Assert.False(IsListening(15191));
            });
        }

        [Fact]
        public void ClearList_EmptiesTheSettingsTheGridAndTheRegisters()
        {
            KeepSlaves((1, 15201, 0));
            WithForm(form =>
            {
                var grid = Get<RadGridView>(form, "radGridViewSimulator");
                // Answering No to the confirmation must keep the row.
                Answer("No");
                Get<Button>(form, "buttonClearList").PerformClick();
                Assert.Equal(1, grid.Rows.Count);

                ClickEdit(form, 0);
                Get<DataGridView>(form, "holdingRegistersDataGrid")[1, 0].Value = 77;
                // Confirms the save message so the 77 is stored before the list is cleared.
                Answer("OK");
                Get<Button>(form, "saveButton").PerformClick();
                Answer("Yes");
                Get<Button>(form, "buttonClearList").PerformClick();
                Assert.Equal(0, grid.Rows.Count);
                Assert.Empty(MBSim.Default.PortList);
                Assert.False(Get<Panel>(form, "configurationpPanel").Enabled);

                Answer("OK", dialog => Fill(dialog, 2, 15202));
                Get<Button>(form, "buttonAddNewSlave").PerformClick();
                // The new slave gets fresh registers 1 to 1000. The 77 saved for the cleared slave
                // does not carry over.
                Assert.Equal(Enumerable.Range(1, 1000), Get<List<List<int>>>(form, "HoldingRegisters").Single());
            });
        }

        [Fact]
        public void About_OpensTheAboutWindow()
        {
            KeepSlaves();
            WithForm(form =>
            {
                Get<RadMenuItem>(form, "radMenuItemAbout").PerformClick();
                Form about = Application.OpenForms.OfType<FormAbout>().Single();
                // The about window's controls are, in order, the title label and the version
                // label.
                Assert.Equal(new[] { "Modbus Network Simulator", "Version 1.0.0.0" }, about.Controls.Cast<Control>().Select(label => label.Text));
                about.Close();
            });
        }

        [Fact]
        public void FileClose_DisposesTheWindow()
        {
            KeepSlaves();
            WithForm(form =>
            {
                Get<RadMenuItem>(form, "closeButton").PerformClick();
                Assert.True(form.IsDisposed);
            });
        }

        #region Helpers

        /// <summary>
        /// Writes the slave columns as three parallel StringCollections in memory, so index i of
        /// each list belongs to the same slave. Nothing is saved here, and a call with no slaves
        /// gives three empty lists.
        /// </summary>
        private static void KeepSlaves(params (int address, int port, int timeout)[] slaves)
        {
            MBSim.Default.SlaveAddressList = Strings(slaves.Select(slave => slave.address));
            MBSim.Default.PortList = Strings(slaves.Select(slave => slave.port));
            MBSim.Default.TimeOutList = Strings(slaves.Select(slave => slave.timeout));
        }

        private static StringCollection Strings(IEnumerable<int> values)
        {
            var strings = new StringCollection();
            strings.AddRange(values.Select(value => value.ToString()).ToArray());
            return strings;
        }

        /// <summary>
        /// Runs the test with a new, shown FormMain on the one thread that runs every test, since
        /// Mono's WindowsFormsSynchronizationContext posts to the first thread that made one.
        /// </summary>
        private static void WithForm(Action<FormMain> test)
        {
            // Set on the UI thread and read here after done.Wait, which orders the write before
            // the read.
            ExceptionDispatchInfo failure = null;

            using (var done = new ManualResetEventSlim())
            {
                uiWork.Add(() =>
                {
                    try
                    {
                        // The form is disposed when the test ends, even if it throws, and before
                        // done is set.
                        using (var form = new FormMain())
                        {
                            form.Show();
                            test(form);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Capturing keeps the original stack, so the rethrow on the test thread
                        // points at the failing line.
                        failure = ExceptionDispatchInfo.Capture(exception);
                    }
                    // Set outside the try, so the caller wakes whether the test passed or failed.
                    done.Set();
                });
                done.Wait();
            }
            // Rethrown on the calling thread, where xUnit records the failure.
            failure?.Throw();
        }

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                // Installed before any control exists, so controls and BackgroundWorker events
                // created on this thread post back to it.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

                // Blocks while the queue is empty and never ends. The thread is a background
                // thread, so it does not keep the test process alive.
                foreach (Action test in work.GetConsumingEnumerable())
                {
                    test();
                }
            }) { IsBackground = true };
            // Windows Forms needs a single-threaded apartment for its controls and dialogs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        /// <summary>
        /// Reads a private instance field of FormMain by name. A wrong name gives a null FieldInfo
        /// and a NullReferenceException.
        /// </summary>
        private static T Get<T>(FormMain form, string field) => (T)typeof(FormMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Calls a protected On... method, raising the event as user input would, with no real
        /// mouse or visible cell needed.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs e) => control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        /// <summary>
        /// The status list items as text. Tests treat index 0 as the latest line.
        /// </summary>
        private static List<string> Status(FormMain form) => Get<RadListView>(form, "radListViewStatus").Items.Cast<object>().Select(item => item.ToString()).ToList();

        /// <summary>
        /// Column 2 is the Edit column, so this opens the configuration of the given row.
        /// </summary>
        private static void ClickEdit(FormMain form, int row) => Raise(Get<RadGridView>(form, "radGridViewSimulator"), "OnCellClick", new DataGridViewCellEventArgs(2, row));

        /// <summary>
        /// Edits a cell in row 0 only. BeginEdit(true) selects the cell text, and EndEdit commits
        /// the new text, so the grid's validation and change handlers run as they would after
        /// typing.
        /// </summary>
        private static void EditCell(DataGridView grid, int column, string text)
        {
            grid.CurrentCell = grid[column, 0];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        private static void Fill(Form dialog, int address, int port)
        {
            // Relies on the dialog's number boxes coming in address, port order in its Controls.
            NumericUpDown[] fields = dialog.Controls.OfType<NumericUpDown>().ToArray();
            fields[0].Value = address;
            fields[1].Value = port;
        }

        /// <summary>
        /// Answers the next modal window as a user would: fills it in, then presses the button.
        /// Gives back what the window said.
        /// </summary>
        private static StrongBox<string> Answer(string button, Action<Form> fill = null)
        {
            // Filled on a timer tick inside the modal loop, so the caller reads it after the click
            // that opened the window has returned.
            var said = new StrongBox<string>();
            // A Windows Forms timer ticks on this UI thread and keeps ticking inside a modal
            // dialog's message loop, which lets it reach the window while ShowDialog blocks.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Takes the last modal form that is open. If none is showing yet, the timer ticks
                // again 50 ms later.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(open => open.Modal);

                if (dialog != null)
                {
                    // Disposed first, so one Answer handles exactly one window.
                    timer.Dispose();
                    // A window with a private msgbox_text field gives its text. Any other window
                    // leaves said null.
                    said.Value = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog);
                    fill?.Invoke(dialog);
                    // Single throws when no button, or more than one, carries the given text.
                    dialog.Controls.OfType<Button>().Single(control => control.Text == button).PerformClick();
                }
            };
            timer.Start();
            return said;
        }

        private static void WaitUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();

            while (!done())
            {
                // Fails the test after 15 seconds instead of holding the shared UI thread forever.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out");
                // The loop runs on the UI thread, so it must pump messages itself for posted
                // worker events to arrive.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void StopWorker(FormMain form)
        {
            var worker = Get<BackgroundWorker>(form, "backgroundWorkerExecuteListener");
            // CancelAsync only requests the stop. IsBusy turns false once the worker finishes,
            // which WaitUntil's pumping lets happen.
            worker.CancelAsync();
            WaitUntil(() => !worker.IsBusy);
        }

        private static bool IsListening(int port)
        {
            try
            {
                // A connect that succeeds means something is accepting on the port. The connection
                // is closed right away.
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                // A refused connection means nothing listens.
                return false;
            }
        }

        /// <summary>
        /// Sends one Modbus TCP request and gives back the answer's PDU, or null when the slave
        /// drops the connection.
        /// </summary>
        private static byte[] Request(int port, byte unitId, params byte[] pdu)
        {
            using (var master = new TcpClient("127.0.0.1", port))
            {
                NetworkStream stream = master.GetStream();
                // The MBAP header is transaction id 1, protocol id 0, then a length counting the
                // unit id plus the PDU, then the unit id. For pdu 3,0,0,0,2 and unit 1, the frame
                // is 0,1,0,0,0,6,1,3,0,0,0,2.
                byte[] frame = new byte[] { 0, 1, 0, 0, 0, (byte)(pdu.Length + 1), unitId }.Concat(pdu).ToArray();
                stream.Write(frame, 0, frame.Length);
                // 300 bytes holds any Modbus TCP frame, which is at most 260 bytes.
                var answer = new byte[300];
                int read = 0;

                try
                {
                    // Reads until 6 + answer[5] bytes have arrived, or until the peer closes and
                    // Read gives 0. Only the low length byte is used. A reply with length 7 stops
                    // the loop at 13 bytes.
                    for (int n = 1; n > 0 && (read < 6 || read < 6 + answer[5]); read += n)
                    {
                        n = stream.Read(answer, read, answer.Length - read);
                    }
                }
                catch (IOException)
                {
                }
                // A reset connection ends the read like a close. Fewer than 8 bytes means no
                // function code came back, so the result is null. Otherwise the 7-byte header is
                // dropped and the rest is the PDU.
                return read < 8 ? null : answer.Skip(7).Take(read - 7).ToArray();
            }
        }

        #endregion Helpers
    }
}
