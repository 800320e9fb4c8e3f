/*
 * Runs two speech recognition engines with the same small vocabulary of numbers and command words,
 * and turns what they hear into typed input for a MicrophoneBox. The engines hand over to each
 * other whenever speech is detected: the detecting engine finishes its phrase and stops, while the
 * other starts listening. Rec_SpeechRecognized fills the shared text box with digits only after
 * "Get" or "New". "Enter" parses the text into the box's Number and runs the calculator command.
 * InitMicrophone must run before Close, and the static fields mean the last initialized box
 * receives all input.
 */
using System.Speech.Recognition;
using System.Windows.Forms;
using System;
using System.Speech.Recognition.SrgsGrammar;
using System.Globalization;
using EvbeTra;

namespace Alravio {
  public static class Microphone {
    static SpeechRecognitionEngine rec1;
    static SpeechRecognitionEngine rec2;
    static TextBox textBox;
    static MicrophoneBox micBox;
   
    public static void InitMicrophone(MicrophoneBox mb, TextBox tb) {
      textBox = tb;
      micBox = mb;
      RecognizerInfo    ri = null;
      // Takes the first installed recognizer whose culture language is English; if there is none,
      // both engines are created with the system default recognizer.
      foreach (var r in SpeechRecognitionEngine.InstalledRecognizers())
      {
        if (r.Culture.TwoLetterISOLanguageName.Equals("en"))
        { 
          ri = r;
          break;
        }
      }

      // Both engines share the same event handlers, so Rec_SpeechDetected tells them apart by
      // comparing sender against these two fields.
      rec1 = ri != null ? new SpeechRecognitionEngine(ri) : new SpeechRecognitionEngine();
      rec2 = ri != null ? new SpeechRecognitionEngine(ri) : new SpeechRecognitionEngine();

      rec1.SpeechRecognized += Rec_SpeechRecognized;
      rec1.SpeechDetected += Rec_SpeechDetected;
      rec1.SpeechRecognitionRejected += Rec_SpeechRecognitionRejected;

      rec2.SpeechRecognized += Rec_SpeechRecognized;
      rec2.SpeechDetected += Rec_SpeechDetected;
      rec2.SpeechRecognitionRejected += Rec_SpeechRecognitionRejected;

      LoadGrammar(rec1);
      LoadGrammar(rec2);


  
        try
        {
          rec1.SetInputToDefaultAudioDevice();
          // The TimeSpan(long) constructor takes ticks, so this timeout is 20 ticks, which is 2
          // microseconds.
          rec1.BabbleTimeout = new TimeSpan(20);
          // Only rec1 starts listening here; rec2 is started later by the handover in
          // Rec_SpeechDetected.
          rec1.RecognizeAsync(RecognizeMode.Multiple);
          rec2.SetInputToDefaultAudioDevice();
          rec2.BabbleTimeout = new TimeSpan(20);
      }
      catch (Exception e) {
         MessageBox.Show(e.Message);
      }
    }

    private static void Rec_SpeechRecognitionRejected(object sender, SpeechRecognitionRejectedEventArgs e) {
      Console.Beep();
    }

    private static void Rec_SpeechDetected(object sender, SpeechDetectedEventArgs e) {
      // RecognizeAsyncStop lets the current phrase finish on the stopping engine, while the other
      // engine is already listening for the next phrase.
      if (sender == rec1) {
        rec1.RecognizeAsyncStop();
        rec2.RecognizeAsync(RecognizeMode.Multiple);
      } else if (sender == rec2) {
        rec2.RecognizeAsyncStop();
        rec1.RecognizeAsync(RecognizeMode.Multiple);
      }
    }

    /// <summary>
    /// Cancel discards any pending recognition before Dispose; both fields must already be set by
    /// InitMicrophone, or this throws on the null rec1.
    /// </summary>
    public static void Close() {
      rec1.RecognizeAsyncCancel();
      rec1.Dispose();
      rec2.RecognizeAsyncCancel();
      rec2.Dispose();
    }

    /// <summary>
    /// Each word becomes its own one-phrase Grammar, with the builder culture set to the engine's
    /// own recognizer culture so that both match.
    /// </summary>
    static void LoadGrammar(SpeechRecognitionEngine rec) {
      rec.LoadGrammar(new Grammar(new GrammarBuilder("0") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("Zero") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("1") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("2") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("3") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("4") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("5") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("6") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("7") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("8") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("9") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("10") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("11") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("12") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("Point") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("Enter") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("Repeat") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("Get") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("New") { Culture = rec.RecognizerInfo.Culture }));
      rec.LoadGrammar(new Grammar(new GrammarBuilder("clear") { Culture = rec.RecognizerInfo.Culture }));
    }

    /// <summary>
    /// This flag is shared by both engines. It is set by "Get" or "New" and cleared by "Enter", and
    /// numbers heard while it is false are ignored.
    /// </summary>
    static bool micEnabled = false;
    private static void Rec_SpeechRecognized(object sender, SpeechRecognizedEventArgs e) {
      // This switch runs whatever the flag says, so "Repeat" speaks the current text even outside
      // input mode, and "Get" or "New" restart input with an empty light-blue box.
      switch (e.Result.Text) {
        case "Get":
        case "New":
            textBox.Text = "";
            textBox.BackColor = System.Drawing.Color.LightBlue ;
            micEnabled = true;
          break;
        case "Repeat":
          Speaker.SyncSay(textBox.Text);
          break;
      }
      if (micEnabled) {
        
          // Example: saying "Get", "1", "2", "Point", "5", "Enter" builds "12.5". Saying "10"
          // appends two characters, the same as "1" then "0".
          switch (e.Result.Text) {
          case "0" :
          case "Zero":
              textBox.AppendText("0");
          break;
        case "1":
                textBox.AppendText("1");
          break;
        case "2":
                textBox.AppendText("2");
          break;
        case "3":
                textBox.AppendText("3");
          break;
        case "4":
                textBox.AppendText("4");
          break;
        case "5":
                textBox.AppendText("5");
          break;
        case "6":
                textBox.AppendText("6");
          break;
        case "7":
                textBox.AppendText("7");
          break;
        case "8":
                textBox.AppendText("8");
          break;
        case "9":
                textBox.AppendText("9");
          break;
        case "10":
                textBox.AppendText("10");
          break;
        case "11":
                textBox.AppendText("11");
          break;
        case "12":
                textBox.AppendText("12");
          break;
            case "Point":
                textBox.AppendText(".");
                break;
            case "Enter":
                // Input mode ends before parsing, so a failed parse still leaves the box white and
                // the flag off.
                textBox.BackColor = System.Drawing.Color.White; ;
                micEnabled = false;
            try
            {
              // The number is replaced first, so when the text is empty or not a valid number,
              // Convert throws and the box keeps a fresh Number, and the calculator command is
              // skipped.
              micBox.number = new Number();
              // InvariantCulture makes "." the decimal separator whatever the system locale is,
              // matching what "Point" appends.
              micBox.number.Read(Convert.ToDouble(textBox.Text, CultureInfo.InvariantCulture));
              Global.window.CommandCalculator_Execute(null,null);
           }
            catch (Exception) { }
            break;
            case "clear":
                // Removes the last character only; on empty text nothing happens.
                if (textBox.TextLength > 0)
                {
                    textBox.Text = textBox.Text.Substring(0, textBox.TextLength - 1);
                }
                break;
        }
      }
    }
     
  }
}
