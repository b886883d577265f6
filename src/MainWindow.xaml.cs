/*
 * Compares two directory trees, root 1 and root 2, by root-relative file name. It lists files
 * unique to one root, files in both that match or differ, or files written after or before a
 * chosen hour. Each action button resets the counts and the extension set in prepForAction, then
 * starts one BackgroundWorker that fills r1Files and r2Files through renewOrUpdateSortedDicts and
 * TransverseTree, reusing them until a root, the extension choice or the other box changes.
 * Results return through Dispatcher.Invoke to addTextBoxLines, and bw_Completed shows the counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NewerPy
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Paths of the two trees. Each is set by its folder dialog or by any edit of its path text
        /// box; an empty string means not set, which the action buttons check before starting work.
        /// </summary>
        private string root1 = string.Empty;
        private string root2 = string.Empty;

        /// <summary>
        /// Cut-off for the newer and older listings, recomputed by updateDt in each of those button
        /// handlers just before the worker starts. newerFiles keeps times strictly after it and
        /// olderFiles strictly before it, so a file written exactly at dt is in neither list.
        /// </summary>
        private DateTime dt;

        /// <summary>
        /// Numbered listing lines carry the number right-aligned in a field of this width plus one
        /// space, so six characters precede each name; CkComparable and ToClip skip that many
        /// characters again when listedLineNumbers is set.
        /// </summary>
        private const int fieldWidthMinus1 = 5;
        /// <summary>
        /// Width that NewerPy_SizeChanged watches: crossing it upwards turns chooseDir1Button's
        /// text red, crossing it downwards turns it black.
        /// </summary>
        private const double redEdge = 1054;

        /// <summary>
        /// Shown in label1 while an action runs. cleanBtn_Click compares the label with it after
        /// the walk to learn whether any error message replaced it.
        /// </summary>
        private string cmdStart = "...    ";

        /// <summary>
        /// Root-relative file name to last write time for each tree, kept between actions as a
        /// cache. Keys starting with "*" are error messages from TransverseTree rather than names;
        /// the listing workers copy them into the output unchanged and bw_delR1Eqv skips them.
        /// </summary>
        private SortedDictionary<string, DateTime> r1Files = new SortedDictionary<string, DateTime>();
        private SortedDictionary<string, DateTime> r2Files = new SortedDictionary<string, DateTime>();
        /// <summary>
        /// True when the matching dictionary must be cleared before the next walk: set initially,
        /// by the folder dialog and by an edited root path, and cleared once
        /// renewOrUpdateSortedDicts has walked that root.
        /// </summary>
        private bool r1New = true;
        private bool r2New = true;
        /// <summary>
        /// rUpt asks renewOrUpdateSortedDicts to walk both trees again because prepForAction found
        /// a ticked extension not walked since the last folder choice; it is cleared after both
        /// roots are handled. r1Changed and r2Changed record edits of the path boxes, so the edited
        /// path is checked for existence before its cache is rebuilt.
        /// </summary>
        private bool rUpt = false, r1Changed = false, r2Changed = false;
        /// <summary>
        /// Whether the listing now in textBox1 was written with line numbers, recorded by
        /// bw_Completed. CkComparable and ToClip rely on it rather than on lNumCB, so ticking or
        /// clearing that box after a listing does not shift where they read names.
        /// </summary>
        private bool listedLineNumbers = false;
        /// <summary>
        /// Extensions ticked for the current action, rebuilt by prepForAction; the walk collects
        /// and the listers report only these, plus other files when that box is ticked.
        /// </summary>
        private Dictionary<string, int> extDict = new Dictionary<string, int>();
        /// <summary>
        /// Every extension ticked since the last folder choice. A ticked extension missing from it
        /// means the cached trees lack those files, so prepForAction adds it and sets rUpt.
        /// </summary>
        private Dictionary<string, int> addedExtsDict = new Dictionary<string, int>();
        /// <summary>
        /// All extensions that have a checkbox. A file counts as other exactly when its lowered
        /// extension is not a key here, e.g. ".txt" is other and ".py" is not, even while dotPy is
        /// unticked.
        /// </summary>
        private Dictionary<string, int> checkableExtsDict = new Dictionary<string, int>();
        /// <summary>
        /// Extensions the clean action deletes, matched against FileInfo.Extension without
        /// lowering.
        /// </summary>
        private Dictionary<string, int> cleanAnyDict = new Dictionary<string, int>();
        /// <summary>
        /// Name endings the clean action deletes, matched against the part of a file name from its
        /// first dot onward.
        /// </summary>
        private Dictionary<string, int> cleanAnyDict2 = new Dictionary<string, int>();
        /// <summary>
        /// Per-category tallies of the names in the current listing: prepForAction zeroes them,
        /// addTextBoxLines raises them and setFileCounts shows them. Some cover several extensions,
        /// e.g. cppInt counts both .cpp and .c and exeInt counts .exe, .lib and .dll.
        /// </summary>
        private int pyInt = 0, cppInt = 0, csInt = 0, slnInt = 0, vcprojInt = 0, vcxprojInt = 0, csprojInt = 0, xInt = 0, resxInt = 0, rInt = 0, binInt = 0, batInt = 0, exeInt = 0, otherInt = 0;
        /// <summary>
        /// Phrase put into the count label, set by each button before its worker starts, so a
        /// result of 3 reads "3 root 1 unique files".
        /// </summary>
        private string whoseCount = string.Empty;

        /// <summary>
        /// Width at the previous SizeChanged event; compared with the current width to detect a
        /// crossing of redEdge rather than acting on every resize.
        /// </summary>
        private double lastWidth = 0;
        /// <summary>
        /// Zero-based line where the next search starts. A hit moves it past the found line, a miss
        /// or a change of search text sets it back to 0, and selStart_Click sets it to the selected
        /// line.
        /// </summary>
        private int searchAt = 0;
        /// <summary>
        /// Selection captured when textBox1 loses focus, which clicking a button causes, and put
        /// back after the comparison tool or equate action so the chosen line stays selected.
        /// </summary>
        private int lastTextBoxSelectionStart = 0, lastTextBoxSelectionLength = 0;
        // One worker at a time: the action buttons do nothing while bw is busy, since workers
        // share r1Files, r2Files and FilesAreEqual's buffers.
        private BackgroundWorker bw;
        /// <summary>
        /// Help window created by Help_Click; it stays null until the first click.
        /// </summary>
        private HelpForm.Help cheatSheet;

        /// <summary>
        /// Signatures used to run the UI helpers below through Dispatcher.Invoke, since worker
        /// threads may not touch WPF controls directly.
        /// </summary>
        private delegate void clearTextBoxLinesDelegate();
        private delegate bool getOtherChkdDelegate();
        private delegate bool getShowActivityDelegate();
        private delegate string searchTextDelegate();
        private delegate void setFileCountsDelegate(int fileCount);
        private delegate void setLabelDelegate(string s);
        private delegate void setSearchTextDelegate(string s);

        /// <summary>
        /// C runtime memcmp on the managed arrays: returns 0 when the first count bytes match.
        /// FilesAreEqual relies on it for block comparison.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int memcmp(byte[] b1, byte[] b2, long count);

        /// <summary>
        /// Fills the fixed lookup tables once, from the constructor. Only key presence is tested
        /// anywhere, so the stored value carries no meaning.
        /// </summary>
        private void initFixedDicts()
        {
            // Keys are lowercase because every lookup in this table lowers the extension first.
            // The list matches the extensions prepForAction can add, so a ticked box never
            // overlaps the other category.
            checkableExtsDict[".py"] = 1;
            checkableExtsDict[".cpp"] = 1;
            checkableExtsDict[".c"] = 1;
            checkableExtsDict[".cs"] = 1;
            checkableExtsDict[".xaml"] = 1;
            checkableExtsDict[".sln"] = 1;
            checkableExtsDict[".vcproj"] = 1;
            checkableExtsDict[".vcxproj"] = 1;
            checkableExtsDict[".csproj"] = 1;
            checkableExtsDict[".xml"] = 1;
            checkableExtsDict[".xsd"] = 1;
            checkableExtsDict[".resx"] = 1;
            checkableExtsDict[".rc"] = 1;
            checkableExtsDict[".rc2"] = 1;
            checkableExtsDict[".bin"] = 1;
            checkableExtsDict[".bat"] = 1;
            checkableExtsDict[".exe"] = 1;
            checkableExtsDict[".lib"] = 1;
            checkableExtsDict[".dll"] = 1;

            // Lookups here use the extension as FileInfo gives it, and Dictionary compares keys
            // case-sensitively by default, so "x.OBJ" is not matched by ".obj" while "x.obj" is.
            cleanAnyDict[".baml"] = 1;
            cleanAnyDict[".bi"] = 1;
            cleanAnyDict[".bsc"] = 1;
            cleanAnyDict[".cache"] = 1;
            cleanAnyDict[".cdf"] = 1;
            cleanAnyDict[".exp"] = 1;
            cleanAnyDict[".idb"] = 1;
            cleanAnyDict[".ilk"] = 1;
            cleanAnyDict[".log"] = 1;
            cleanAnyDict[".manifest"] = 1;
            cleanAnyDict[".meta"] = 1;
            cleanAnyDict[".metagen"] = 1;
            cleanAnyDict[".ncb"] = 1;
            cleanAnyDict[".o"] = 1;
            cleanAnyDict[".obj"] = 1;
            cleanAnyDict[".pch"] = 1;
            cleanAnyDict[".pdb"] = 1;
            cleanAnyDict[".pgc"] = 1;
            cleanAnyDict[".pgd"] = 1;
            cleanAnyDict[".rep"] = 1;
            cleanAnyDict[".resources"] = 1;
            cleanAnyDict[".rsp"] = 1;
            cleanAnyDict[".sbr"] = 1;
            cleanAnyDict[".sdf"] = 1;
            cleanAnyDict[".suo"] = 1;
            cleanAnyDict[".tlh"] = 1;
            cleanAnyDict[".tli"] = 1;
            cleanAnyDict[".tlog"] = 1;
            cleanAnyDict[".tmp"] = 1;
            cleanAnyDict[".xdc"] = 1;

            // Each entry must start at the first dot of the names it targets: "Main.g.i.cs" yields
            // ".g.i.cs" and matches, while "My.App.g.cs" yields ".App.g.cs" and does not match
            // ".g.cs".
            cleanAnyDict2[".CodeAnalysisLog.xml"] = 1;
            cleanAnyDict2[".csproj.GenerateResource.Cache"] = 1;
            cleanAnyDict2[".csprojResolveAssemblyReference.cache"] = 1;
            cleanAnyDict2[".exe.config"] = 1;
            cleanAnyDict2[".g.cs"] = 1;
            cleanAnyDict2[".g.i.cs"] = 1;
            cleanAnyDict2[".g.resources"] = 1;
            cleanAnyDict2[".nativecodeanalysis."] = 1;
            cleanAnyDict2[".pch.codeanalysis"] = 1;
            cleanAnyDict2[".pch.codeanalysisast"] = 1;
            cleanAnyDict2[".Properties.Resources.resources"] = 1;
            cleanAnyDict2[".Properties.Resources.resources.cs.dll"] = 1;
            cleanAnyDict2[".vcxproj.filters"] = 1;
            cleanAnyDict2[".vcxproj.user"] = 1;
        }

        private void updateDt()
        {
            // Needs a date selected in dp, since SelectedDate.Value is read. The combo box index
            // is added as whole hours, so index 18 places the cut-off 18 hours after the picked
            // date's value.
            dt = this.dp.SelectedDate.Value + new TimeSpan(this.cb1.SelectedIndex, 0, 0); // effective only to hour
        }

        public MainWindow()
        {
            // InitializeComponent must come first: it creates dp, cb1 and the other controls that
            // the later lines read and set.
            InitializeComponent();
            initFixedDicts();
            dp.SelectedDate = DateTime.Now;
            updateDt();
            // Set after updateDt, so dt at this point reflects whatever index the combo box held
            // before; the newer and older buttons call updateDt again, which picks up index 18 or
            // the user's later choice.
            cb1.SelectedIndex = 18;
            textBox1.Text = "";
            // Gives NewerPy_SizeChanged its first width to compare against.
            lastWidth = Width;
        }

        /// <summary>
        /// IsChecked is a nullable bool; comparing with true turns an indeterminate state into
        /// false. Workers call this and showActivity through Dispatcher.Invoke.
        /// </summary>
        private bool getOtherChkd()
        {
            return dotOther.IsChecked == true ? true : false;
        }

        private bool showActivity()
        {
            return ShowActivity.IsChecked == true ? true : false;
        }

        /// <summary>
        /// setLabel, setSearchText and clearTextBoxLines exist so worker threads can change these
        /// controls through Dispatcher.Invoke with the matching delegates.
        /// </summary>
        private void setLabel(string s)
        {
            label1.Content = s;
        }
        private void setSearchText(string s)
        {
            searchString.Text = s;
        }
        private void clearTextBoxLines()
        {
            textBox1.Clear();
        }

        /// <summary>
        /// Delegate used by workers to hand their finished list to addTextBoxLines on the UI thread
        /// and get its count back.
        /// </summary>
        private delegate int addTextBoxLinesDelegate(List<string> strings);
        /// <summary>
        /// Add lines to TextBox1 (upper right), return number added
        /// </summary>
        private int addTextBoxLines(List<string> strings)
        {
            // Reads the checkboxes directly because workers invoke this method on the UI thread.
            bool showAct = ShowActivity.IsChecked == true ? true : false;
            bool lineNums = lNumCB.IsChecked == true ? true : false;
            StringBuilder sb = new StringBuilder();
            int num = 0, lineNum = 1;
            foreach (string s in strings)
            {
                // Lines starting with "*" are error messages: in a numbered listing they get six
                // blanks where a number would go, and they are neither numbered, tallied nor
                // counted, so the return value counts file names only.
                if (s.StartsWith("*"))
                {
                    if (lineNums)
                    {
                        sb.Append(new string(' ', fieldWidthMinus1 + 1) + s + Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(s + Environment.NewLine);
                    }
                }
                else
                {
                    if (lineNums)
                    {
                        string fmt = "{0, " + fieldWidthMinus1.ToString() + "} ";
                        sb.Append(string.Format(fmt, (lineNum++).ToString()) + s + Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(s + Environment.NewLine);
                    }
                    // Echoes a name into searchString as progress on every hundredth value of
                    // lineNum; the end of the method clears it again.
                    if (showAct && lineNum % 100 == 0)
                    {
                        searchString.Text = s;
                    }
                    // Tallies by lowered extension. A leading " " or "~" added by bw_Same does not
                    // touch the extension, names without one count as other, and "sub\x.C" lowers
                    // to ".c" and counts with cppInt.
                    switch (Path.GetExtension(s).ToLower())
                    {
                        case ".py" : pyInt++; break;
                        case ".cpp" : case ".c" : cppInt++; break;
                        case ".cs" : case ".xaml": csInt++; break;
                        case ".sln" : slnInt++; break;
                        case ".vcproj" : vcprojInt++; break;
                        case ".vcxproj": vcxprojInt++; break;
                        case ".csproj" : csprojInt++; break;
                        case ".xml" : case ".xsd" : xInt++; break;
                        case ".resx": resxInt++; break;
                        case ".rc" : case ".rc2": rInt++; break;
                        case ".bin": binInt ++; break;
                        case ".bat": batInt ++; break;
                        case ".exe" : case ".lib" : case ".dll" : exeInt++; break;
                        default: otherInt ++; break;
                    }
                    num++;
                }
            }
            // Builds the whole text first and assigns it once, replacing whatever textBox1 held.
            textBox1.Text = sb.ToString();
            searchString.Text = "";
            // The count goes back through Dispatcher.Invoke into e.Result, then to bw_Completed
            // and setFileCounts.
            return num;
        }
        /// <summary>
        /// Update file count fields
        /// </summary>
        private void setFileCounts(int fileCount)
        {
            // Zero shows "No files" and returns, leaving the tally boxes blank as prepForAction
            // left them. Otherwise the label uses singular or plural with whoseCount, and only
            // tallies above zero are written, so empty categories stay blank.
            if (fileCount == 0)
            {
                label1.Content = "No files    "; return;
            }
            else if (fileCount == 1)
            {
                label1.Content = fileCount.ToString() + " " + whoseCount + " file    ";
            }
            else
            {
                label1.Content = fileCount.ToString() + " " + whoseCount + " files    ";
            }
            if (pyInt > 0) { pyTB.Text = pyInt.ToString(); }
            if (cppInt > 0) { cppTB.Text = cppInt.ToString(); }
            if (csInt > 0) { csTB.Text = csInt.ToString(); }
            if (slnInt > 0) { slnTB.Text = slnInt.ToString(); }
            if (vcprojInt > 0) { vcprojTB.Text = vcprojInt.ToString(); }
            if (vcxprojInt > 0) { vcxprojTB.Text = vcxprojInt.ToString(); }
            if (csprojInt > 0) { csprojTB.Text = csprojInt.ToString(); }
            if (xInt > 0) { xTB.Text = xInt.ToString(); }
            if (resxInt > 0) { resxTB.Text = resxInt.ToString(); }
            if (rInt > 0) { rTB.Text = rInt.ToString(); }
            if (binInt > 0) { binTB.Text = binInt.ToString(); }
            if (batInt > 0) { batTB.Text = batInt.ToString(); }
            if (exeInt > 0) { exeTB.Text = exeInt.ToString(); }
            if (otherInt > 0) { otherTB.Text = otherInt.ToString(); }
        }
        #region Buttons
        /// <summary>
        /// Opens the Windows Forms folder dialog at the current root. On OK the root and its text
        /// box change, r1New drops the cached names, and clearing addedExtsDict makes every ticked
        /// extension count as new again. Cancel keeps the root; the label is cleared either way.
        /// </summary>
        private void chooseDir1Button_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (root1.Length > 0)
            {
                dlg.SelectedPath = root1;
            }
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Assigning the text box raises dir1TextBox_TextChanged when the text differs,
                // which also sets r1Changed, so the next action verifies the path before walking
                // it.
                root1 = dir1TextBox.Text = dlg.SelectedPath;
                r1New = true; addedExtsDict.Clear();
            }
            label1.Content = "    ";
        }
        /// <summary>
        /// Same steps as chooseDir1Button_Click, for root 2 and its cache.
        /// </summary>
        private void chooseDir2Button_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (root2.Length > 0)
            {
                dlg.SelectedPath = root2;
            }
            var result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                root2 = dir2TextBox.Text = dlg.SelectedPath;
                r2New = true; addedExtsDict.Clear();
            }
            label1.Content = "    ";
        }
        /// <summary>
        /// And set FileCounts to zero
        /// </summary>
        private void prepForAction()
        {
            // Runs on the UI thread before each listing or deleting worker starts: the worker then
            // reads extDict and the tallies instead of the extension checkboxes. Clears the
            // listing, the tally boxes and the counters first.
            textBox1.Text = "";
            label1.Content = cmdStart;
            pyTB.Text = cppTB.Text = csTB.Text = slnTB.Text = vcprojTB.Text = vcxprojTB.Text = csprojTB.Text = "";
            xTB.Text = resxTB.Text = rTB.Text = binTB.Text = batTB.Text = exeTB.Text = otherTB.Text = "";
            pyInt = cppInt = csInt = slnInt = vcprojInt = vcxprojInt = csprojInt = xInt = resxInt = rInt = binInt = batInt = exeInt = otherInt = 0;
            // Rebuilt from the checkboxes on every action. Several boxes add more than one
            // extension: dotCpp adds .cpp and .c, dotCs adds .cs and .xaml, dotX adds .xml and
            // .xsd, dotR adds .rc and .rc2, dotEx adds .exe, .lib and .dll.
            extDict = new Dictionary<string, int>();
            if (dotPy.IsChecked == true)
            {
                extDict[".py"] = 1;
            }
            if (dotCpp.IsChecked == true)
            {
                extDict[".cpp"] = 1;
            }
            if (dotCpp.IsChecked == true)
            {
                extDict[".c"] = 1;
            }
            if (dotCs.IsChecked == true)
            {
                extDict[".cs"] = 1;
            }
            if (dotCs.IsChecked == true)
            {
                extDict[".xaml"] = 1;
            }
            if (dotSln.IsChecked == true)
            {
                extDict[".sln"] = 1;
            }
            if (dotVcproj.IsChecked == true)
            {
                extDict[".vcproj"] = 1;
            }
            if (dotVcxproj.IsChecked == true)
            {
                extDict[".vcxproj"] = 1;
            }
            if (dotCsproj.IsChecked == true)
            {
                extDict[".csproj"] = 1;
            }
            if (dotX.IsChecked == true)
            {
                extDict[".xml"] = 1;
            }
            if (dotX.IsChecked == true)
            {
                extDict[".xsd"] = 1;
            }
            if (dotResx.IsChecked == true)
            {
                extDict[".resx"] = 1;
            }
            if (dotR.IsChecked == true)
            {
                extDict[".rc"] = 1;
            }
            if (dotR.IsChecked == true)
            {
                extDict[".rc2"] = 1;
            }
            if (dotBin.IsChecked == true)
            {
                extDict[".bin"] = 1;
            }
            if (dotBat.IsChecked == true)
            {
                extDict[".bat"] = 1;
            }
            if (dotEx.IsChecked == true)
            {
                extDict[".exe"] = 1;
            }
            if (dotEx.IsChecked == true)
            {
                extDict[".lib"] = 1;
            }
            if (dotEx.IsChecked == true)
            {
                extDict[".dll"] = 1;
            }
            // An extension not walked since the last folder choice sets rUpt, so both trees are
            // walked again and its files are added; TransverseTree skips names already cached.
            // Unticking an extension forces no walk, since the listers filter cached names by
            // extDict anyway.
            foreach (string str in extDict.Keys)
            {
                if (!addedExtsDict.ContainsKey(str)) { addedExtsDict[str] = 1; rUpt = true; }
            }
        }
        /// <summary>
        /// Walk root and every sub-directory. Return the time the walk began.
        ///     root is root directory of the tree.
        ///     fileDict is the sorted dictionary of root-relative file names to last write times to be set.
        ///     matchChkdExts true: files whose extension is in selExtDict (or "other" files when that box is checked) are added to fileDict.
        ///     matchChkdExts false: files whose extension is in selExtDict, or whose name suffix is a known build leftover, are deleted.
        /// </summary>
        private DateTime TransverseTree(string root, SortedDictionary<string, DateTime> fileDict, Dictionary<string, int> selExtDict, bool matchChkdExts)
        {
            // Records the moment the walk starts, which is the value returned.
            DateTime noLaterThan = DateTime.Now;
            Queue<string> dirQ = new Queue<string>(20);
            // A missing root throws before anything is queued.
            if (!Directory.Exists(root))
            {
                throw new ArgumentException();
            }
            // Number of characters to cut from each full path to make it root-relative. Root
            // "C:\a" (4 characters) gives 5, so "C:\a\b\x.py" becomes "b\x.py"; a root already
            // ending in a backslash, such as "C:\", gives its own length, 3.
            int rootLength = root.EndsWith("\\") ? root.Length : root.Length + 1;
            // The queue makes the walk breadth-first: each directory's files are handled, then its
            // subdirectories are queued behind those already waiting.
            dirQ.Enqueue(root);
            // With matchChkdExts true the method runs on a worker thread and must read the
            // checkbox through the dispatcher; the clean path runs on the UI thread and calls
            // showActivity directly.
            bool showAct = matchChkdExts ? (bool)ShowActivity.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getShowActivityDelegate(showActivity)) : showActivity();
            while (dirQ.Count > 0)
            {
                string dir = dirQ.Dequeue();
                string[] subDirs;
                try
                {
                    subDirs = Directory.GetDirectories(dir);
                }
                catch(Exception e)
                {
                    // The clean path has no fileDict; it reports the error in label1 and goes on.
                    if (!matchChkdExts) { label1.Content = dir + " GetDirectories Exception " + e.Message; continue; }
                    // A directory that cannot be listed becomes a key starting "* " and is
                    // skipped, and because the continue comes before the enqueue loop, none of its
                    // subdirectories is walked.
                    fileDict["* " + dir + " GetDirectories Exception " + e.Message] = DateTime.Now + new TimeSpan(0, 0, 1);
                    continue;
                }
                string[] fileNames = null;
                try
                {
                    fileNames = Directory.GetFiles(dir);
                }
                catch(Exception e)
                {
                    if (!matchChkdExts) { label1.Content = dir + " GetFiles Exception " + e.Message; continue; }
                    // Here subDirs was read, but the continue again skips queuing them, so the
                    // whole subtree under a directory whose files cannot be listed is left out.
                    fileDict["* " + dir + " GetFiles Exception " + e.Message] = DateTime.Now + new TimeSpan(0, 0, 1);
                    continue;
                }
                if (matchChkdExts)
                {
                    // Read through the dispatcher once per directory, since this branch runs on a
                    // worker thread.
                    bool getOther = (bool)dotOther.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getOtherChkdDelegate(getOtherChkd));
                    if (showAct)
                    {
                        searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), dir);
                    }
                    foreach (string file in fileNames)
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(file);
                            string fileExt = fileInfo.Extension.ToLower();
                            // Directory.GetFiles returns paths that begin with dir, which begins
                            // with root, so cutting rootLength characters leaves the root-relative
                            // name used as the key in both trees.
                            string relativeName = file.Contains("\\") ? file.Substring(rootLength, file.Length - rootLength) : file;
                            // Names already cached keep their existing entry, so when rUpt forces
                            // a second walk only files of newly ticked extensions are added.
                            if (fileDict.ContainsKey(relativeName)) { continue; }
                            // A file is kept when its lowered extension is ticked, or when the
                            // other box is ticked and the extension has no box of its own; with
                            // only other ticked, "a.txt" is kept and "a.py" is not.
                            if (selExtDict.ContainsKey(fileExt) || (getOther && !checkableExtsDict.ContainsKey(fileExt)))
                            {
                                fileDict[relativeName] = fileInfo.LastWriteTime;
                            }
                        }
                        catch (Exception e)
                        {
                            // A file that fails here adds an error entry and the loop moves on to
                            // the next file.
                            fileDict["*  new FileInfo(" + file + "x) Exception " + e.Message] = DateTime.Now + new TimeSpan(0, 0, 1);
                        }
                    }
                    if (showAct)
                    {
                        searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), "");
                    }
                }
                else
                {
                    // The clean branch runs on the UI thread, so it sets controls directly. Each
                    // later error overwrites label1, so only the last message stays visible.
                    if (showAct)
                    {
                        searchString.Text = dir;
                    }
                    foreach (string file in fileNames)
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(file);
                            // Three tests decide deletion: the extension as FileInfo gives it
                            // against selExtDict, the name from its first dot against
                            // cleanAnyDict2, or the name containing "TemporaryGeneratedFile_". For
                            // "a.b.obj" the extension ".obj" matches; the suffix ".b.obj" would
                            // not.
                            string fileExt = fileInfo.Extension;
                            int dotOffset = fileInfo.Name.IndexOf(".");
                            // Without a dot the whole name is the suffix, so an extension-less
                            // file can only match through the other two tests, since every
                            // cleanAnyDict2 key begins with a dot.
                            string fileNameSuffix = dotOffset == -1 ? fileInfo.Name : fileInfo.Name.Substring(dotOffset);
                            if (selExtDict.ContainsKey(fileExt) || cleanAnyDict2.ContainsKey(fileNameSuffix) || fileInfo.Name.Contains("TemporaryGeneratedFile_"))
                            {
                                try
                                {
                                    fileInfo.Delete();
                                }
                                catch (Exception e)
                                {
                                    label1.Content =  "delete " + fileInfo.FullName + "exception " + e.Message;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            label1.Content =  "new FileInfo(" + file + ") Exception " + e.Message;
                        }
                    }
                    if (showAct)
                    {
                        searchString.Text = "";
                    }
                    // fileNames and subDirs were listed before any deletion above, so a directory
                    // emptied by this very pass is kept and removed only by a later clean. Reading
                    // rmEdirCB directly works because this branch runs on the UI thread.
                    if (fileNames.Length == 0 && subDirs.Length == 0 && rmEdirCB.IsChecked == true)
                    {
                        try
                        {
                            Directory.Delete(dir);
                        }
                        catch (Exception e)
                        {
                            label1.Content = "delete exception " + dir + "  " + e.Message;
                        }
                    }
                }
                // Queued after the current directory is done; a directory just deleted had no
                // subdirectories, so nothing under it is queued.
                foreach (string sub in subDirs)
                {
                    dirQ.Enqueue(sub);
                }
            }
            return noLaterThan;
        }
        /// <summary>
        /// Brings both caches up to date on the worker thread before anything is listed. For each
        /// root, an edited path must exist; otherwise the label says so and false is returned,
        /// which the workers turn into a result of -1. Then a new root's cache is cleared, and an
        /// empty cache or rUpt triggers a walk. A root with an empty path is skipped and its cache
        /// stays empty.
        /// </summary>
        private bool renewOrUpdateSortedDicts()
        {
            if (r1Changed)
            {
                try
                {
                    // The throw sends a missing directory into the same catch that handles an
                    // exception from Directory.Exists, so one message covers both.
                    if (!Directory.Exists(root1))
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), dir1TextBox.Text + " not accessible"); 
                    return false;
                }
                // An edited path becomes a new root: the flag moves to r1New, so the names from
                // the old path are dropped below.
                r1New = true; r1Changed = false;
            }
            if (r1New)
            {
                r1Files.Clear();
            }
            // An empty cache also triggers a walk, so a tree with no matching files is walked
            // again on every action.
            if (r1Files.Count == 0 || rUpt)
            {
                if (root1.Length > 0)
                {
                    TransverseTree(root1, r1Files, extDict, true);
                    r1New = false;
                }
            }
            if (r2Changed)
            {
                try
                {
                    if (!Directory.Exists(root2))
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), dir2TextBox.Text + " not accessible");
                    return false;
                }
                r2New = true; r2Changed = false;
            }
            if (r2New)
            {
                r2Files.Clear();
            }
            if (r2Files.Count == 0 || rUpt)
            {
                if (root2.Length > 0)
                {
                    TransverseTree(root2, r2Files, extDict, true);
                    r2New = false;
                }
            }
            // rUpt is cleared only after both roots are handled, so the newly ticked extensions
            // reach both caches.
            rUpt = false; return true;
        }
        private void bw_AddUniqR1(object sender, DoWorkEventArgs e)
        {
            // Lists root-1 names missing from root 2 that pass the extension filter, with error
            // entries passed through. e.Argument holds the other checkbox state captured on the UI
            // thread when the button started the worker.
            if (renewOrUpdateSortedDicts())
            {
                bool otherExts = (bool)e.Argument;
                List<string> strings = new List<string>();
                foreach (string file in r1Files.Keys)
                {
                    if (file.StartsWith("*"))
                    {
                        strings.Add(file);
                    }
                    else
                    {
                        if (!r2Files.ContainsKey(file))
                        {
                            string ext = Path.GetExtension(file).ToLower();
                            if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                            {
                                strings.Add(file);
                            }
                        }
                    }
                }
                // Dispatcher.Invoke returns addTextBoxLines's count as an object, which becomes
                // e.Result and is unboxed in bw_Completed.
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), strings);
            }
            else { e.Result = -1; }
        }
        /// <summary>
        /// Runs after each listing worker. A result of -1 means renewOrUpdateSortedDicts failed and
        /// label1 already holds its message, so the counts are left alone.
        /// </summary>
        private void bw_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((int)e.Result > -1)
            {
                label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setFileCountsDelegate(setFileCounts), e.Result);
                // Records how the listing was numbered, for later reads by CkComparable and
                // ToClip.
                listedLineNumbers = lNumCB.IsChecked == true ? true : false;
            }
        }
        /// <summary>
        /// The listing buttons follow this order: ignore the click while a worker is busy, require
        /// the roots the action needs, call prepForAction on the UI thread, create a fresh worker,
        /// set whoseCount, then start it with the other checkbox state as argument.
        /// </summary>
        private void r1uniq_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set    "; return;
            }
            prepForAction();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_AddUniqR1);
            whoseCount = "root 1 unique";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        /// <summary>
        /// Mirror of bw_AddUniqR1 with the roles of the two caches swapped.
        /// </summary>
        private void bw_AddUniqR2(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                bool otherExts = (bool)e.Argument;
                List<string> strings = new List<string>();
                foreach (string file in r2Files.Keys)
                {
                    if (file.StartsWith("*"))
                    {
                        strings.Add(file);
                    }
                    else
                    {
                        if (!r1Files.ContainsKey(file))
                        {
                            string ext = Path.GetExtension(file).ToLower();
                            if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                            {
                                strings.Add(file);
                            }
                        }
                    }
                }
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), strings);
            }
            else { e.Result = -1; }
        }
        /// <summary>
        /// Same steps as r1uniq_Click, running bw_AddUniqR2.
        /// </summary>
        private void r2uniq_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set    "; return;
            }
            prepForAction();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_AddUniqR2);
            whoseCount = "root 2 unique";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        /// <summary>
        /// Picks the encoding to read a file with from its first bytes: FF FE gives UTF-16
        /// little-endian, EF BB BF gives UTF-8, an XML declaration naming Windows-1252 in its next
        /// 100 bytes gives that code page. Anything else, including files shorter than 3 bytes or
        /// read errors, gives Windows-1252, which maps every byte to its own character.
        /// </summary>
        private Encoding BOMicity(string fName)
        {
            // The first three bytes decide the common cases; a file shorter than three bytes
            // throws inside the try and falls back to Windows-1252.
            byte[] buffer = new byte[3];
            try
            {
                long bytesRead;
                using (FileStream fs = File.OpenRead(fName))
                {
                    bytesRead = fs.Read(buffer, 0, 3);
                    if (bytesRead != 3)
                    {
                        throw new Exception();
                    }
                    else if (buffer[0] == 0xff && buffer[1] == 0xfe)
                    {
                        return Encoding.Unicode;
                    }
                    else if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf)
                    {
                        return Encoding.UTF8;
                    }
                    else if (buffer[0] == '<' && buffer[1] == '?' && buffer[2] == 'x')
                    {
                        // ASCII bytes of the code-page name searched for in the next 100 bytes of
                        // an XML file.
                        byte[] targ = new byte[] { (byte)'W', (byte)'i', (byte)'n', (byte)'d', (byte)'o', (byte)'w', (byte)'s', (byte)'-', (byte)'1', (byte)'2', (byte)'5', (byte)'2' };
                        byte[] buffer2 = new byte[100];
                        bytesRead = fs.Read(buffer2, 0, buffer2.Length);
                        for (int i = 0; i < bytesRead; i++)
                        {
                            for (int j = 0; (i < bytesRead) && (j < targ.Length); i++, j++)
                            {
                                if (buffer2[i] != targ[j]) { break; }
                                if (j == targ.Length - 1)
                                {
                                    return Encoding.GetEncoding("Windows-1252");
                                }
                            }
                        }
                    }
                }
                return Encoding.GetEncoding("Windows-1252");
            }
            catch (Exception)
            {
                return Encoding.GetEncoding("Windows-1252");
            }
        }
        private bool CommentableTextFilesEqual(string f1, string f2, bool equate)
        {
            // Holds f2's encoding so an equate rewrite of f1 uses the same encoding as the text
            // copied from f2.
            Encoding f2CED = Encoding.ASCII;
            bool sameButForComment = false, t1t2Eqv = false;
            try
            {
                string[] t1 = File.ReadAllLines(f1, BOMicity(f1));
                f2CED = BOMicity(f2);
                string[] t2 = File.ReadAllLines(f2, f2CED);
                int n = t1.Length;
                if (n != t2.Length)
                {
                    return false;
                }
                for (int i = 0; i < n; i++)
                {
                    string l1 = t1[i].Trim();
                    string l2 = t2[i].Trim();
                    // In equate mode even lines that already match after trimming go through the
                    // stripping, so a pair such as "  x;" and "x;" sets t1t2Eqv through the raw
                    // comparison further down.
                    if (!l1.Equals(l2) || equate)
                    {
                        int slashSlashIndex = l1.IndexOf("//");
                        if (slashSlashIndex == -1)
                        {
                            slashSlashIndex = l1.Length;
                        }
                        int slashStarIndex = l1.IndexOf("/*");
                        if (slashStarIndex == -1)
                        {
                            slashStarIndex = l1.Length;
                        }
                        if (slashSlashIndex > slashStarIndex)
                        {
                            slashSlashIndex = slashStarIndex;
                        }
                        if (slashSlashIndex < l1.Length)
                        {
                            l1 = l1.Substring(0, slashSlashIndex).Trim();
                        }
                        slashSlashIndex = l2.IndexOf("//");
                        if (slashSlashIndex == -1)
                        {
                            slashSlashIndex = l2.Length;
                        }
                        slashStarIndex = l2.IndexOf("/*");
                        if (slashStarIndex == -1)
                        {
                            slashStarIndex = l2.Length;
                        }
                        if (slashSlashIndex > slashStarIndex)
                        {
                            slashSlashIndex = slashStarIndex;
                        }
                        if (slashSlashIndex < l2.Length)
                        {
                            l2 = l2.Substring(0, slashSlashIndex).Trim();
                        }
                        if (l1.Equals(l2))
                        {
                            if (equate)
                            {
                                if (!t1[i].Equals(t2[i]))
                                {
                                    t1t2Eqv = true;
                                }
                            }
                        }
                        else if (!l1.Equals(l2))
                        {
                            if (!equate)
                            {
                                return false;
                            }
                            sameButForComment = true;
                        }
                    }
                }
                if (equate)
                {
                    if (t1t2Eqv && !sameButForComment)
                    {
                        // Copies f2's write time after rewriting, so f1 does not look newer than
                        // f2 in the newer and older listings. This local dt hides the field of the
                        // same name.
                        DateTime dt = File.GetLastWriteTime(f2);
                        File.WriteAllLines(f1, t2, f2CED);
                        File.SetLastWriteTime(f1, dt);
                    }
                }
                // A line that still differed after removing comments makes the files unequal, and
                // with equate f1 was left as it is; otherwise all lines matched.
                return sameButForComment ? t2.Length == 0  : true;  // nonempty f1==f2 considered the same
            }
            catch (UnauthorizedAccessException)
            {
                // Raised for example when f1 is read-only and equate tries to write it; the
                // message box appears only in equate mode, where a change was asked for.
                if (equate)
                {
                    System.Windows.MessageBox.Show("Read-only " + f1);
                }
                return false;
            }
            catch (Exception e)
            {
                if (equate)
                {
                    System.Windows.MessageBox.Show("Eqv1 Exception " + e.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// Normalises a Python line for comparison: leading tabs become spaces, a line that is
        /// blank or starts with "#" becomes empty. The rest of the line follows the indentation,
        /// with a "#" comment dropped and trailing blanks removed.
        /// </summary>
        private string PyDeTab(string orig)
        {
            StringBuilder dTOrig = new StringBuilder();
            int oLength = 0;
            // Only the leading whitespace is scanned: the loop stops at the first other character,
            // and a "#" reached before any such character makes the whole line empty.
            foreach (char c in orig)
            {
                if (c == ' ')
                {
                    dTOrig.Append(c); oLength++;
                }
                else if (c == '\t')
                {
                    // Pads to the next multiple of 8 columns; e.g. a tab at column 0 adds 8 spaces
                    // and one at column 3 adds 5.
                    int tLen = 8 - oLength % 8;
                    dTOrig.Append(string.Format("{0," + tLen.ToString() + "}", ""));
                    oLength += tLen;
                }
                else if (c == '#')
                {
                    return string.Empty;
                }
                else break;
            }
            // Appends the rest of the line after the expanded indentation; for "\t x = 1" the tab
            // gives 8 spaces, the blank one more, and "x = 1" follows nine spaces.
            dTOrig.Append(orig.TrimStart(' ', '\t'));
            // If nothing was appended beyond the indentation, the line held only blanks and tabs.
            if (oLength == dTOrig.Length) { return string.Empty; } // line with nothing but tabs and spaces, equals empty string
            // Cuts at the first "#" in the rest of the line, so "    x = 1  # n" becomes "    x =
            // 1" once trailing blanks are trimmed.
            int endAt = dTOrig.ToString().IndexOf("#");
            if (endAt > -1) { dTOrig = new StringBuilder(dTOrig.ToString().Substring(0, endAt)); }
            while (dTOrig.ToString().EndsWith(" ") || dTOrig.ToString().EndsWith("\t"))
            {
                dTOrig.Length--;
            }
            return dTOrig.ToString();
        }
        /// <summary>
        /// Python files are equal when line counts agree and every line, as normalised by PyDeTab,
        /// matches. Files are read with the encoding BOMicity picks. With equate set, if any line's
        /// raw text differs, f1 is overwritten with f2's lines in f2's encoding and given f2's write
        /// time.
        /// </summary>
        private bool CommentablePyFilesEqual(string f1, string f2, bool equate)
        {
            bool t1t2Eqv = false;
            try
            {
                string[] t1 = File.ReadAllLines(f1, BOMicity(f1));
                Encoding f2CED = BOMicity(f2);
                string[] t2 = File.ReadAllLines(f2, f2CED);
                int n = t1.Length;
                if (n != t2.Length)
                {
                    return false;
                }
                for (int i = 0; i < n; i++)
                {
                    // Comment-only and blank lines both normalise to empty, so they match each
                    // other, and "\tx" matches "        x" because both give eight columns of
                    // indentation.
                    if (PyDeTab(t1[i]) == PyDeTab(t2[i]))
                    {
                        if (!t1[i].Equals(t2[i]))
                        {
                            if (equate)
                            {
                                if (equate)
                                {
                                    t1t2Eqv = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // t1t2Eqv is only ever set in equate mode, so this rewrite happens only when the
                // caller asked to equate and all normalised lines matched.
                if (t1t2Eqv)
                {
                    DateTime dt = File.GetLastWriteTime(f2);
                    File.WriteAllLines(f1, t2, f2CED);
                    File.SetLastWriteTime(f1, dt);
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                if (equate)
                {
                    System.Windows.MessageBox.Show("Read-only " + f1);
                }
                return false;
            }
            catch (Exception e)
            {
                if (equate)
                {
                    System.Windows.MessageBox.Show("Eqv1 Exception " + e.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// Static 8192-byte buffers reused by every call to FilesAreEqual instead of allocating per
        /// file.
        /// </summary>
        private static byte[] b1 = new byte[1024 * 8];
        private static byte[] b2 = new byte[1024 * 8];
        /// <summary>
        /// Files of different length are unequal without opening them; otherwise blocks of up to 8
        /// KB are compared with memcmp. A read error shows a message box and the files are reported
        /// unequal.
        /// </summary>
        private static bool FilesAreEqual(string firstStr, string secondStr)
        {
            FileInfo firstInfo = new FileInfo(firstStr);
            FileInfo secondInfo = new FileInfo(secondStr);
            if (firstInfo.Length != secondInfo.Length)
            {
                return false;
            }
            try
            {
                using (FileStream f1 = File.OpenRead(firstStr))
                {
                    using (FileStream f2 = File.OpenRead(secondStr))
                    {
                        int actuallyRead;
                        // Reads the first file block by block and compares each block with the
                        // same number of bytes from the second; a mismatch returns false at once
                        // and reaching the end of the first file returns true.
                        while ((actuallyRead = f1.Read(b1, 0, b1.Length)) != 0)
                        {
                            f2.Read(b2, 0, actuallyRead);
                            if (memcmp(b1, b2, actuallyRead) != 0)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Lists names present in both trees that pass the extension filter and are the same:
        /// byte-identical files get a leading blank, files that the comment-aware helpers find
        /// equal get a leading "~", and others are left out. CkComparable and ToClip strip these
        /// one-character marks again.
        /// </summary>
        private void bw_Same(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                bool otherExts = (bool)e.Argument;
                List<string> strings = new List<string>();
                SortedDictionary<string, DateTime> files = r1Files;
                bool showAct = (bool)ShowActivity.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getShowActivityDelegate(showActivity));
                foreach (string fileName in files.Keys)
                {
                    if (fileName.StartsWith("*"))
                    {
                        strings.Add(fileName);
                    }
                    else
                    {
                        string ext = Path.GetExtension(fileName).ToLower();
                        if (r2Files.ContainsKey(fileName))
                        {
                            if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                            {
                                string f1 = Path.Combine(root1, fileName);
                                string f2 = Path.Combine(root2, fileName);
                                if (FilesAreEqual(f1, f2))
                                {
                                    strings.Add(" " + fileName);
                                }
                                else
                                {
                                    // ".h" and ".hpp" have no checkbox and no place in
                                    // checkableExtsDict, so such files reach this test only as
                                    // other files.
                                    if (ext == ".cpp" || ext == ".cs" || ext == ".h" || ext == ".c" || ext == ".hpp")
                                    {
                                        if (CommentableTextFilesEqual(f1, f2, false))
                                        {
                                            strings.Add("~" + fileName);
                                        }
                                    }
                                    else if (ext == ".py")
                                    {
                                        if (CommentablePyFilesEqual(f1, f2, false))
                                        {
                                            strings.Add("~" + fileName);
                                        }
                                    }
                                }
                            }
                        }
                        // Progress echo for each name visited, shown only with activity display
                        // on.
                        if (showAct)
                        {
                            searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), fileName);
                        }
                    }
                }
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), strings);
            }
            else { e.Result = -1; }
        }
        /// <summary>
        /// Lists names in both trees that pass the filter and are not equal. C-family and Python
        /// sources are compared by the comment-aware helpers, so with equate ticked a pair that
        /// differs only in comments or whitespace may have its root-1 file rewritten while the
        /// listing runs; every other type is compared byte for byte.
        /// </summary>
        private void bw_Diffs(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                // Unlike the other workers, the argument here is the equate checkbox; the other
                // box is read through the dispatcher instead.
                bool equate = (bool)e.Argument;
                bool getOther = (bool)dotOther.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getOtherChkdDelegate(getOtherChkd));
                List<string> strings = new List<string>();
                SortedDictionary<string, DateTime> files = r1Files;
                bool showAct = (bool)ShowActivity.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getShowActivityDelegate(showActivity));
                foreach (string fileName in files.Keys)
                {
                    if (fileName.StartsWith("*"))
                    {
                        strings.Add(fileName);
                    }
                    else
                    {
                        if (showAct) { searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), fileName); }
                        string ext = Path.GetExtension(fileName).ToLower();
                        if (r2Files.ContainsKey(fileName))
                        {
                            if (extDict.ContainsKey(ext) || (getOther && !checkableExtsDict.ContainsKey(ext)))
                            {
                                string f1 = Path.Combine(root1, fileName);
                                string f2 = Path.Combine(root2, fileName);
                                bool equal;
                                if (ext == ".cpp" || ext == ".cs" || ext == ".h" || ext == ".c" || ext == ".hpp")
                                {
                                    equal = CommentableTextFilesEqual(f1, f2, equate);
                                }
                                else if (ext == ".py")
                                {
                                    equal = CommentablePyFilesEqual(f1, f2, equate);
                                }
                                else
                                {
                                    equal = FilesAreEqual(f1, f2);
                                }
                                if (!equal)
                                {
                                    strings.Add(fileName);
                                }
                            }
                        }
                    }
                }
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), strings);
            }
            else { e.Result = -1; }
        }
        private void same_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set    "; return;
            }
            prepForAction();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_Same);
            whoseCount = "Same";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        private void diff_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set    "; return;
            }
            prepForAction();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_Diffs);
            whoseCount = "Diff";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            // Passes eqiv1AllCB so the diff run also equates files as it compares them.
            bw.RunWorkerAsync(eqiv1AllCB.IsChecked == true ? true : false);
        }
        /// <summary>
        /// Keeps names written strictly after dt that pass the extension filter, plus every error
        /// entry; olderFiles below does the same with strictly before.
        /// </summary>
        private List<string> newerFiles(SortedDictionary<string, DateTime> fileDict, bool otherExts)
        {
            List<string> newerStrings = new List<string>();
            foreach (string fileName in fileDict.Keys)
            {
                if (fileName.StartsWith("*"))
                {
                    newerStrings.Add(fileName);
                }
                else
                {
                    string ext = Path.GetExtension(fileName).ToLower();
                    // With dt at 18:00 a file written at 18:00:01 is listed and one written at
                    // 18:00:00 is not.
                    if (fileDict[fileName] > dt)
                    {
                        if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                        {
                            newerStrings.Add(fileName);
                        }
                    }
                }
            }
            return newerStrings;
        }
        private List<string> olderFiles(SortedDictionary<string, DateTime> fileDict, bool otherExts)
        {
            List<string> olderStrings = new List<string>();
            foreach (string fileName in fileDict.Keys)
            {
                if (fileName.StartsWith("*"))
                {
                    olderStrings.Add(fileName);
                }
                else
                {
                    string ext = Path.GetExtension(fileName).ToLower();
                    if (fileDict[fileName] < dt)
                    {
                        if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                        {
                            olderStrings.Add(fileName);
                        }
                    }
                }
            }
            return olderStrings;
        }
        /// <summary>
        /// Lists the root-1 cache through newerFiles; the argument is the other checkbox state.
        /// </summary>
        private void bw_ShowR1Newer(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), newerFiles(r1Files, (bool)e.Argument));
            }
            else { e.Result = -1; }
        }
        /// <summary>
        /// Needs only root 1, though renewOrUpdateSortedDicts may also walk root 2 when its path is
        /// set. updateDt runs here so the picker's current date and hour apply.
        /// </summary>
        private void r1newer_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0)
            {
                label1.Content = "Root 1 not set    "; return;
            }
            prepForAction();
            updateDt();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_ShowR1Newer);
            whoseCount = "root 1 newer";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        private void bw_ShowR1Older(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), olderFiles(r1Files, (bool)e.Argument));
            }
            else { e.Result = -1; }
        }
        private void r1older_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0)
            {
                label1.Content = "Root 1 not set    "; return;
            }
            prepForAction();
            updateDt();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_ShowR1Older);
            whoseCount = "root 1 older";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        private void bw_ShowR2Newer(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), newerFiles(r2Files, (bool)e.Argument));
            }
            else { e.Result = -1; }
        }
        private void r2newer_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root2.Length == 0)
            {
                label1.Content = "Root 2 not set    "; return;
            }
            prepForAction();
            updateDt();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_ShowR2Newer);
            whoseCount = "root 2 newer";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        private void bw_ShowR2Older(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new addTextBoxLinesDelegate(addTextBoxLines), olderFiles(r2Files, (bool)e.Argument));
            }
            else { e.Result = -1; }
        }
        private void r2older_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root2.Length == 0)
            {
                label1.Content = "Root 2 not set    "; return;
            }
            prepForAction();
            updateDt();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_ShowR2Older);
            whoseCount = "root 2 older";
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_Completed);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); // "other" extension files are included in the dlr and added to TextBox1
        }
        /// <summary>
        /// Empties both caches; the next action then walks both trees because an empty cache
        /// triggers a walk. The other checkbox handlers call this, since the walk collects other
        /// files only while that box is ticked.
        /// </summary>
        private void renew_Click(object sender, RoutedEventArgs e)
        {
            r1Files.Clear(); r2Files.Clear();
        }
        private string searchText()
        {
            string searchStr = searchString.Text.ToLower();
            for (int i = searchAt; i < textBox1.LineCount; i++)
            {
                string lineTextinLower = textBox1.GetLineText(i).ToLower();
                if (lineTextinLower.Contains(searchStr))
                {
                    textBox1.Focus();
                    textBox1.SelectionStart = textBox1.GetCharacterIndexFromLineIndex(i);
                    // GetLineText includes the line break, so its length is taken off to select
                    // only the visible text.
                    textBox1.SelectionLength = lineTextinLower.Length - Environment.NewLine.Length;
                    textBox1.ScrollToLine(i);
                    searchAt = i + 1;
                    return "found line " + (i + 1).ToString();
                }
            }
            searchAt = 0;
            return "not fuond, next search starts line 1";
        }
        /// <summary>
        /// The worker only pauses briefly and hands the search back to the UI thread; its result
        /// string goes to bw_searchCompleted for the label.
        /// </summary>
        private void bw_searchText(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.Sleep(1);
            e.Result = textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new searchTextDelegate(searchText));
        }
        private void bw_searchCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), (string)e.Result);
        }
        private void searchButton_Click(object sender, RoutedEventArgs e)
        {
            // Shares bw with the listing actions, so a search is ignored while a listing runs.
            if (bw != null && bw.IsBusy) { return; }
            if (searchString.Text.Length == 0)
            {
                label1.Content = "No search string  "; return;
            }
            label1.Content = cmdStart;
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_searchText);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_searchCompleted);
            bw.RunWorkerAsync();
        }
        private void searchStringText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // New search text starts again from the top.
            searchAt = 0;
        }
        private void selStart_Click(object sender, RoutedEventArgs e)
        {
            if (textBox1.SelectionLength == 0)
            {
                label1.Content = "no selection   "; return;
            }
            // The next search starts at the line containing the selection start; the selection is
            // cleared so that line can be found again.
            searchAt = textBox1.GetLineIndexFromCharacterIndex(textBox1.SelectionStart);
            textBox1.SelectionLength = 0;
            label1.Content = "next search starts line " + (searchAt + 1).ToString() + "    ";
        }
        private void dir1TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke updates root1 and sets r1Changed, so the next action checks that the
            // typed path exists before rebuilding its cache.
            r1Changed = true; root1 = dir1TextBox.Text;
        }
        private void dir2TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            r2Changed = true; root2 = dir2TextBox.Text;
        }
        /// <summary>
        /// Turns the selected listing line into a root-relative name present in both roots, or
        /// returns an empty string after putting the reason in label1. Used by the comparison-tool
        /// and equate buttons.
        /// </summary>
        private string CkComparable()
        {
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set   "; return string.Empty;
            }
            else if (textBox1.SelectionLength == 0)
            {
                label1.Content = "no selection   "; return string.Empty;
            }
            // Uses the line holding the start of the selection; the selection may cover any part
            // of it.
            int offset = textBox1.GetLineIndexFromCharacterIndex(textBox1.SelectionStart);
            string lineString = textBox1.GetLineText(offset);
            lineString = lineString.Substring(0, lineString.IndexOf(Environment.NewLine));
            // Any "*" in the line marks an error entry, not a file name.
            if (lineString.IndexOf("*") > -1) /* suprious entries */
            {
                label1.Content = "not a filename: " + lineString + "  "; return string.Empty;
            }
            if (listedLineNumbers)
            {
                // Drops the six-character number column; a numbered identical-file line "   12
                // a.cs" becomes " a.cs", and the next step removes the blank.
                lineString = lineString.Substring(fieldWidthMinus1 + 1);
            }
            if (lineString.StartsWith(" ") || lineString.StartsWith("~")) /* drop " " first char */
            {
                lineString = lineString.Substring(1);
            }
            string f1 = Path.Combine(root1, lineString);
            if (!File.Exists(f1))
            {
                label1.Content = "Root 1, no " + lineString + "  "; return string.Empty;
            }
            string f2 = Path.Combine(root2, lineString);
            if (!File.Exists(f2))
            {
                label1.Content = "Root 2, no " + lineString + "  "; return string.Empty;
            }
            return lineString;
        }
        /// <summary>
        /// Looks in each direct subfolder of progs for the comparison tool's executable and returns
        /// the first match, or an empty string; folders that cannot be read are skipped.
        /// </summary>
        private string GetBCPath(string progs)
        {
            string[] folders = Directory.GetDirectories(progs);
            foreach (string folder in folders)
            {
                try
                {
                    string[] found = Directory.GetFiles(Path.Combine(progs, folder), "BCompare.exe", System.IO.SearchOption.TopDirectoryOnly);
                    if (found.Length > 0 && found[0].ToLower().EndsWith("bcompare.exe"))
                    {
                        return found[0];
                    }
                }
                catch { }
            }
            return string.Empty;
        }
        private void bcButton_Click(object sender, RoutedEventArgs e)
        {
            string lineString = CkComparable();
            if (lineString.Length == 0)
            {
                return;
            }
            // Tries the ProgramFilesX86 folder first, then ProgramFiles.
            string progs = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            string path = GetBCPath(progs);
            if (path.Length == 0)
            {
                progs = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                path = GetBCPath(progs);
            }
            if (path.Length == 0)
            {
                // No executable found: a short marker goes into the search box and nothing is
                // started.
                searchString.Text = "wah"; return;
            }
            // Quotes both full paths so names with spaces reach the tool as two arguments.
            string msg = "\"" + Path.Combine(root1, lineString) + "\" \"" + Path.Combine(root2, lineString) + "\"";
            try
            {
                System.Diagnostics.Process.Start("\"" + path + "\"", msg);
            }
            catch (Exception e1)
            {
                System.Windows.MessageBox.Show(e1.ToString());
            }
            textBox1.Focus();
            // Restores the selection saved when textBox1 lost focus to the button click.
            textBox1.SelectionStart = lastTextBoxSelectionStart;
            textBox1.SelectionLength = lastTextBoxSelectionLength;
        }
        private void cleanBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cleans root 1 only, on the UI thread without a worker; with no root 1 set the click
            // does nothing.
            if (root1.Length > 0)
            {
                if (!Directory.Exists(root1)) { label1.Content = dir1TextBox.Text + " not accessible"; return; }
                label1.Content = cmdStart;
                // Runs on the UI thread with a null fileDict, which the delete path never touches:
                // its errors, unreadable directories included, are written to label1, so a label
                // still showing cmdStart means nothing failed.
                TransverseTree(root1, null, cleanAnyDict, false);
                if ((string)label1.Content == cmdStart)
                {
                    label1.Content = "cleaned    ";
                }
            }
        }
        /// <summary>
        /// Equates the selected file: refuses a read-only root-1 copy and file types the
        /// comment-aware helpers don't handle, then calls the helper in equate mode. The label says
        /// "updated" whenever that helper returns true.
        /// </summary>
        private void ceqButton_Click(object sender, RoutedEventArgs e)
        {
            bool t1t2Eqv = false;
            string lineString = CkComparable();
            if (lineString.Length == 0)
            {
                return;
            }
            string f1 = Path.Combine(root1, lineString);
            FileInfo f1Info = new FileInfo(f1);
            // Checked here before the helper opens anything, so a read-only copy gets a label
            // message instead of the helper's message box.
            if (f1Info.IsReadOnly) 
            {
                label1.Content = "readOnly: " +  f1 + "   " ; return; 
            }
            string f2 = Path.Combine(root2, lineString);
            string ext = Path.GetExtension(lineString).ToLower();
            bool srcExt = ext == ".cpp" || ext == ".cs" || ext == ".h" || ext == ".c" || ext == ".hpp";
            bool pyExt = ext == ".py";
            if (srcExt || pyExt)
            {
                label1.Content = cmdStart;
            }
            else
            {
                label1.Content = "can't test equivalence    "; return;
            }
            if (srcExt)
            {
                t1t2Eqv = CommentableTextFilesEqual(f1, f2, true);
            }
            if (pyExt)
            {
                t1t2Eqv = CommentablePyFilesEqual(f1, f2, true);
            }
            if (t1t2Eqv)
            {
                label1.Content = "updated: " + f1 + "   ";
            }
            else
            {
                label1.Content = "no change: " + f1 + "   ";
            }
            textBox1.Focus();
            textBox1.SelectionStart = lastTextBoxSelectionStart;
            textBox1.SelectionLength = lastTextBoxSelectionLength;
        }
        /// <summary>
        /// Clicking a button moves focus away; the selection is saved here so bcButton_Click and
        /// ceqButton_Click can restore it.
        /// </summary>
        private void textBox1_LostFocus(object sender, RoutedEventArgs e)
        {
            lastTextBoxSelectionStart = textBox1.SelectionStart;
            lastTextBoxSelectionLength = textBox1.SelectionLength;
        }

        /// <summary>
        /// Ticking or clearing other changes which files the walk collects, so both caches are
        /// emptied and rebuilt on the next action.
        /// </summary>
        private void dotOther_Checked(object sender, RoutedEventArgs e)
        {
            renew_Click(sender, e);
        }

        private void dotOther_Unchecked(object sender, RoutedEventArgs e)
        {
            renew_Click(sender, e);
        }

        /// <summary>
        /// Deletes from root 1 every file that also exists in root 2, passes the extension filter
        /// and is byte-identical or equal by the comment-aware helpers; root 2 is untouched.
        /// Candidates are collected first, then deleted in a second loop that counts successes. The
        /// listing is cleared once anything is deleted and label1 reports the count.
        /// </summary>
        private void bw_delR1Eqv(object sender, DoWorkEventArgs e)
        {
            if (renewOrUpdateSortedDicts())
            {
                bool otherExts = (bool)e.Argument;
                List<string> strings = new List<string>();
                SortedDictionary<string, DateTime> files = r1Files;
                bool showAct = (bool)ShowActivity.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new getShowActivityDelegate(showActivity));
                foreach (string fileName in files.Keys)
                {
                    if (!fileName.StartsWith("*"))
                    {
                        string ext = Path.GetExtension(fileName).ToLower();
                        if (r2Files.ContainsKey(fileName))
                        {
                            if (extDict.ContainsKey(ext) || (otherExts && !checkableExtsDict.ContainsKey(ext)))
                            {
                                string f1 = Path.Combine(root1, fileName);
                                string f2 = Path.Combine(root2, fileName);
                                if (FilesAreEqual(f1, f2))
                                {
                                    // Full paths are collected here, not relative names, since
                                    // they go straight to File.Delete.
                                    strings.Add(f1);
                                }
                                else
                                {
                                    if (ext == ".cpp" || ext == ".cs" || ext == ".h" || ext == ".c" || ext == ".hpp")
                                    {
                                        if (CommentableTextFilesEqual(f1, f2, false))
                                        {
                                            strings.Add(f1);
                                        }
                                    }
                                    else if (ext == ".py")
                                    {
                                        if (CommentablePyFilesEqual(f1, f2, false))
                                        {
                                            strings.Add(f1);
                                        }
                                    }
                                }
                                if (showAct)
                                {
                                    searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), fileName);
                                }
                            }
                        }
                    }
                }
                int delCt = 0;
                foreach (string str in strings)
                {
                    try
                    {
                        // Resetting attributes to Normal clears read-only, which File.Delete would
                        // otherwise refuse.
                        File.SetAttributes(str, System.IO.FileAttributes.Normal);
                        File.Delete(str);
                        delCt++;
                        if (showAct)
                        {
                            searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), str + " deleted");
                        }
                    }
                    catch (Exception)
                    {
                        // A failed deletion is reported in label1 and the remaining files are
                        // still tried.
                        searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), "delete exception " + Path.GetFileName(str));
                    }
                }
                if (delCt > 0)
                {
                    textBox1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new clearTextBoxLinesDelegate(clearTextBoxLines));
                }
                if (showAct)
                {
                    searchString.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setSearchTextDelegate(setSearchText), "");
                }
                if (delCt == 0) { label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), "No files deleted    "); return; }
                else if (delCt == 1) { label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), "1 file deleted    "); }
                else { label1.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new setLabelDelegate(setLabel), delCt.ToString() + " files deleted    "); }
                // Only root 1 changed on disk, so only its cache is emptied; the next action walks
                // it again because it is empty.
                r1Files.Clear();
            }
        }
        private void bw_CompletedDel(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// No whoseCount is set and bw_CompletedDel does nothing, since bw_delR1Eqv reports its own
        /// count in label1.
        /// </summary>
        private void dR1CE_Click(object sender, RoutedEventArgs e)
        {
            if (bw != null && bw.IsBusy) { return; }
            if (root1.Length == 0 || root2.Length == 0)
            {
                label1.Content = "Root 1 or Root 2 not set    "; return;
            }
            prepForAction();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_delR1Eqv);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_CompletedDel);
            bw.RunWorkerAsync(dotOther.IsChecked == true ? true : false); 
        }

        /// <summary>
        /// Before the first click cheatSheet is null, so reading IsDisposed throws and the catch
        /// opens the window. Later clicks open a new window only once the previous one is disposed.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cheatSheet.IsDisposed)
                {
                    cheatSheet = new HelpForm.Help();
                    cheatSheet.Show();
                    return;
                }
            }
            catch
            {
                cheatSheet = new HelpForm.Help();
                cheatSheet.Show();
            }
        }
        private void NewerPy_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Acts only when a resize crosses redEdge: going from 1000 to 1100 wide turns the text
            // red, and from 1100 back to 1000 turns it black.
            if (lastWidth < redEdge && Width >= redEdge)
            {
                chooseDir1Button.Foreground = new SolidColorBrush(Color.FromRgb(165, 0, 0)); // red
            }
            if (lastWidth > redEdge && Width <= redEdge)
            {
                chooseDir1Button.Foreground = new SolidColorBrush(Colors.Black);
            }
            lastWidth = Width;
        }
        /// <summary>
        /// Copies each listed name joined to root onto the Clipboard, one per line, and reports how
        /// many. Error lines are dropped, and the number column and the " " or "~" mark are skipped
        /// as CkComparable does.
        /// </summary>
        private void ToClip(string root)
        {
            if (textBox1.Text.Length == 0)
            {
                label1.Content = "No file names listed    "; return;
            }
            // RemoveEmptyEntries drops the empty string after the final line break.
            string[] fileNames = textBox1.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder sb = new StringBuilder();
            int lineCt = fileNames.Length;
            foreach (string s in fileNames)
            {
                if (s.TrimStart(' ').StartsWith("*"))
                {
                    // Error lines, numbered or not, are not copied and not counted.
                    lineCt--;
                }
                else
                {
                    // Example: the numbered line "    3 ~sub\a.cs" with root "C:\r" starts at 6,
                    // moves past the "~" to 7, and gives "C:\r\sub\a.cs".
                    int startAt = listedLineNumbers ? fieldWidthMinus1 + 1 : 0;
                    if (s[startAt] == ' ' || s[startAt] == '~') { startAt++; }
                    sb.Append(Path.Combine(root, s.Substring(startAt)) + Environment.NewLine);
                }
            }
            System.Windows.Clipboard.SetText(sb.ToString());
            label1.Content = lineCt.ToString() + " file names on Clipboard    ";
        }
        /// <summary>
        /// Copies the listing as root-1 paths; c2_Click does the same with root 2, so one listing
        /// can name files in either tree.
        /// </summary>
        private void c1_Click(object sender, RoutedEventArgs e)
        {
            if (root1.Length == 0)
            {
                label1.Content = "Root 1 not set    "; return;
            }
            ToClip(root1);
        }
        private void c2_Click(object sender, RoutedEventArgs e)
        {
            if (root2.Length == 0)
            {
                label1.Content = "Root 2 not set    "; return;
            }
            ToClip(root2);
        }

        #endregion
    }
}
