/*
 * Runs the example app as a separate dotnet process for each check, writes device events to its
 * standard input one line at a time, and asserts on the standard output it collects, such as
 * screen lines, toasts, dialogs and intents. Run starts the process, gathers output lines under a
 * lock from the reader thread, and closes input once all events are sent. Because each Run starts
 * a new process, nothing kept in memory carries from one run to the next. Count counts how many
 * times an expected fragment appears.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DotBlog.Tests
{
    /// <summary>
    /// Each test launches MainActivity through the example, as a user starts it, and feeds it device events.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Prefix for page addresses in events and in expected screen lines.
        /// </summary>
        const string Site = "https://espaceclient.example/";
        const string ExitToast = "toast: Cliquez à nouveau sur RETOUR pour quitter.";
        /// <summary>
        /// Online adds no option to the command line, while Offline passes --offline.
        /// </summary>
        static readonly string[] Online = { };
        static readonly string[] Offline = { "--offline" };

        [Fact]
        public void Job01_StartOnlineLoadsAccueil()
        {
            // The leading "\n" makes the check match the whole last line rather than just its
            // tail.
            Assert.EndsWith($"\nscreen (MainPage): web {Site}Accueil visible, banner hidden, progress hidden 0.9\n", Run(Online));
        }

        [Fact]
        public void Job02_StartOfflineThenRecoverRebuildsThePage()
        {
            var output = Run(Offline, "online");

            Assert.StartsWith("screen (MainPage): web - hidden, banner shown, progress hidden 0.9\n", output);
            // The page type changes from MainPage to NavigationPage, which shows that recovery
            // built a new page.
            Assert.EndsWith($"\nscreen (NavigationPage): web {Site}Accueil visible, banner hidden, progress hidden 0.9\n", output);
        }

        [Fact]
        public void Job03_NetworkLostAndBackHidesAndShowsTheWebView()
        {
            var output = Run(Online, $"open {Site}Releves", "offline", "online");

            // While offline, the web view keeps its last address, Releves, but is hidden.
            Assert.Contains($"\nscreen (MainPage): web {Site}Releves hidden, banner shown, progress hidden 0.9\n", output);
            Assert.EndsWith($"\nscreen (MainPage): web {Site}Accueil visible, banner hidden, progress hidden 0.9\n", output);
        }

        [Fact]
        public void Job04_RetryBuildsAFreshPage()
        {
            Assert.EndsWith($"\nscreen (NavigationPage): web {Site}Accueil visible, banner hidden, progress hidden 0.9\n", Run(Online, "retry"));
            Assert.EndsWith("\nscreen (NavigationPage): web - hidden, banner shown, progress hidden 0.9\n", Run(Offline, "retry"));
        }

        [Fact]
        public void Job05_PullToRefreshReloadsThePage()
        {
            var output = Run(Online, $"open {Site}Releves", "refresh");

            // Two matches: one from the open and one from the refresh, which starts a second load
            // of the same page.
            Assert.Equal(2, Count(output, $"web {Site}Releves visible, banner hidden, progress shown 0"));
            Assert.EndsWith($"\nscreen (MainPage): web {Site}Releves visible, banner hidden, progress hidden 0.9\n", output);
        }

        [Fact]
        public void Job06_ProgressBarRunsWhileAPageLoads()
        {
            Assert.EndsWith(
                $"\nscreen (MainPage): web {Site}Releves visible, banner hidden, progress shown 0\n" +
                $"screen (MainPage): web {Site}Releves visible, banner hidden, progress hidden 0\n" +
                $"screen (MainPage): web {Site}Releves visible, banner hidden, progress hidden 0.9\n",
                Run(Online, $"open {Site}Releves"));
        }

        [Fact]
        public void Job07_BackGoesBackThenWarnsThenCloses()
        {
            var output = Run(Online, $"open {Site}Releves", "back", "back", "back");

            // First back returns to Accueil (a new load, progress 0), second shows the exit toast,
            // third closes the app.
            Assert.Matches($"Releves.*\n.*web {Site}Accueil visible, banner hidden, progress shown 0\n(.*\n)*{ExitToast}\n(.*\n)*app closed\n$", output);
            Assert.Equal(1, Count(output, ExitToast));

            // The null event waits past the toast's window, so the next back warns again instead
            // of closing.
            var disarmed = Run(Online, "back", null, "back");
            Assert.Equal(2, Count(disarmed, ExitToast));
            Assert.DoesNotContain("app closed", disarmed);
        }

        [Fact]
        public void Job08_FailedPageIsHiddenAndLeft()
        {
            var output = Run(Online, $"open {Site}Releves", $"fail {Site}Erreur");

            Assert.Contains($"web {Site}Releves hidden", output);
            // After the failure, the page is shown again at the page it was on before.
            Assert.EndsWith($"\nscreen (MainPage): web {Site}Releves visible, banner hidden, progress hidden 0.9\n", output);

            // Only the page's own failure counts: a failed image leaves the page shown.
            Assert.EndsWith($"\nscreen (MainPage): web {Site}Documents visible, banner hidden, progress hidden 0.9\n",
                Run(Online, $"open {Site}Releves", $"fail {Site}Documents {Site}img/logo.png"));
        }

        [Fact]
        public void Job09_LoginIsCapturedAndSavedAndMovesTheBackFloor()
        {
            var output = Run(Online, $"open {Site}Authentification", "type bob s3cret",
                $"open {Site}Authentification {Site}Accueil", "back", $"open {Site}Authentification");

            Assert.Contains("web view runs: javascript:jsBridge.getUsernamePassword(document.getElementById('Lag').value , document.getElementById('motpass').value);", output);
            Assert.Contains(ExitToast, output);
            // Only one fill script is expected across both visits to Authentification, although
            // two visits are made.
            Assert.Equal(1, Count(output, "document.getElementById('Lag').value = "));
            Assert.Contains("document.getElementById('Lag').value = 'bob'; document.getElementById('motpass').value = 's3cret';", output);
        }

        [Fact]
        public void Job10_OldPlainTextPasswordMovesToSecureStorageAndFills()
        {
            // Both visits fill the form, so the old login is still read on the second open.
            var output = Run(new[] { "--old-login", "bob", "ancien" }, $"open {Site}Authentification", $"open {Site}Authentification");

            Assert.Equal(2, Count(output, "document.getElementById('Lag').value = 'bob'; document.getElementById('motpass').value = 'ancien';"));
        }

        [Fact]
        public void Job11_CookiesAreAcceptedAndFlushedOnce()
        {
            Assert.Equal(1, Count(Run(Online, $"open {Site}Releves"), "cookies: flushed to storage, third-party cookies accepted by 1 web view(s)"));
        }

        [Fact]
        public void Job12_FileUploadHandsBackThePickedFileOrThePhoto()
        {
            var output = Run(Online, "upload", "pick /tmp/releve.pdf", "upload", "photo");

            // The chooser must offer GET_CONTENT for any type and a camera capture into a
            // DCIM/Photos file.
            Assert.Matches(@"activity for result 1: Intent \{ act=android.intent.action.CHOOSER .*GET_CONTENT.*typ=\*/\*.*IMAGE_CAPTURE extras=\{output=file://.*/DCIM/Photos/IMG_\d+\.jpg\}", output);
            Assert.Contains("page receives: file:///tmp/releve.pdf", output);
            // Match 0 is the first upload's chooser and match 1 the second's, so the photo answer
            // must be that second path.
            Assert.Contains($"page receives: {Regex.Matches(output, @"output=(\S+)\}")[1].Groups[1].Value}", output);
        }

        [Fact]
        public void Job13_DownloadIsQueued()
        {
            var output = Run(Online, $"download {Site}docs/releve.pdf");

            Assert.Matches($"toast: Téléchargement en cours ...\ndownload: {Site}docs/releve.pdf into .*/Download/releve.pdf \\(application/pdf\\), " +
                "title \"releve.pdf\", .*headers \\[Cookie: ; User-Agent: Mozilla/5.0 .*\\]\ntoast: Téléchargement terminé.", output);
        }

        [Fact]
        public void Job14_NewWindowOpensInTheBrowser()
        {
            Assert.Contains("browser: https://banque.example/rib.pdf\ntoast: Merci de patienter quelques secondes ...",
                Run(Online, $"open {Site}Rib", "popup https://banque.example/rib.pdf"));
            // Without a prior page open, the popup opens the browser but shows no toast.
            Assert.DoesNotContain("toast", Run(Online, "popup https://banque.example/rib.pdf"));
        }

        [Fact]
        public void Job15_AlertIsShownAsADialog()
        {
            Assert.Contains("dialog \"Sydaren & Moi\": Demande enregistrée [OK]\npage: alert closed", Run(Online, "alert Demande enregistrée"));
        }

        [Fact]
        public void AlertsGoodAndOneCharacterAreNotShown()
        {
            var output = Run(Online, "alert good", "alert x");

            Assert.DoesNotContain("dialog", output);
            Assert.Equal(2, Count(output, "page: alert closed"));
        }

        [Fact]
        public void SavedLoginsAreEscapedForJavaScript()
        {
            // For example, o'k\ becomes o\'k\\, and a\b followed by real CR, LF and < becomes
            // a\\b\r\n\x3Cc.
            Assert.Contains(@"value = 'o\'k\\'; document.getElementById('motpass').value = 'a\\b\r\n\x3Cc';",
                Run(new[] { "--old-login", "o'k\\", "a\\b\r\n<c" }, $"open {Site}Authentification"));
        }

        [Fact]
        public void CancelledUploadHandsBackNothing()
        {
            Assert.Contains("page receives: nothing", Run(Online, "upload", "cancel"));
        }

        /// <summary>
        /// Split gives one more piece than the number of matches, so "a-b-c" split on "-" gives 3
        /// pieces and a count of 2. Overlapping matches count once, and text with no match gives 0.
        /// </summary>
        static int Count(string text, string part) => text.Split(part).Length - 1;

        /// <summary>
        /// Runs the example with these options and events; a null event waits until the exit toast has shown, then
        /// waits out its three seconds.
        /// </summary>
        static string Run(string[] options, params string[] events)
        {
            // Both streams are redirected so events can be written and every printed line
            // captured.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            // The example DLL is expected to sit beside the test assembly.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DotBlog.Example.dll"));
            foreach (var option in options)
            {
                start.ArgumentList.Add(option);
            }

            var output = new StringBuilder();
            // Takes the same lock as the handler, because lines arrive on another thread while
            // this thread polls.
            string Output()
            {
                lock (output) return output.ToString();
            }

            using var example = Process.Start(start);
            example.OutputDataReceived += (sender, e) =>
            {
                // A null Data marks the end of the stream and adds nothing. Every real line ends
                // in "\n", so the full output ends with one.
                lock (output) output.Append(e.Data).Append(e.Data == null ? "" : "\n");
            };
            // Reading starts before any event is written, so lines are gathered while the example
            // runs.
            example.BeginOutputReadLine();
            foreach (var line in events)
            {
                if (line != null)
                {
                    // Each event is one input line for the example to act on.
                    example.StandardInput.WriteLine(line);
                    continue;
                }

                while (!Output().Contains(ExitToast)) Thread.Sleep(50);
                // Four seconds is longer than the three-second window, so the next back counts as
                // a new first press.
                Thread.Sleep(4000);
            }
            // Closing input ends the event stream. WaitForExit has no timeout and returns only
            // once the example ends.
            example.StandardInput.Close();
            example.WaitForExit();
            // After WaitForExit with no timeout, the redirected output has been read to its end,
            // so the result holds every line.
            return Output();
        }
    }
}
