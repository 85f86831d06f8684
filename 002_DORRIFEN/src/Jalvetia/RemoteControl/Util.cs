/*
 * Models infrared remote-control functions and reads them from program files. A Function holds an
 * ordered list of Codes and stores itself either as XML or, for the .IRC extension, as a fixed
 * text layout of hex-encoded code lines. Code translates between its timing lists and a compact
 * little-endian hex string, and classifies single-frame codes as RC5 or RC6 from their timings.
 * CPF reads a binary program file as Latin-1 text and collects code hex strings, texts, screens,
 * icons and a menu table. It assembles them into a tree of Entry objects whose buttons become
 * Functions chaining up to three Codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Jalvetia.RemoteControl
{
    [Serializable]
    [XmlType("RemoteControlFunction")]
    public class Function
    {
        /// <summary>
        /// Deep copy by binary serialization into a memory stream and back. Every object reachable
        /// from the function must be serializable.
        /// </summary>
        public Function Clone()
        {
            var binaryformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            System.IO.Stream ms = new System.IO.MemoryStream();
            binaryformatter.Serialize(ms, this);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            return (Function)binaryformatter.Deserialize(ms);
        }


        public Function()
        {
            Label = string.Empty;
            Codes = new ObservableCollection<Code>();
        }

        public Function(string path) : this()
        {
            Load(path);
        }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlElement("Code")]
        public ObservableCollection<Code> Codes{ get; set; }

        [XmlAttribute]
        public bool Repetition { get; set; }

        [XmlIgnore]
        public bool HasCode { get { return Codes.Count>0; } }

        /// <summary>
        /// Prefixes each code's hex string with two bytes: its own zero-based index and the next
        /// code's index, with FF marking the last. Example with two codes: "0001" + first and
        /// "01FF" + second. CPF.GetFunction follows the same links, and Code.ParseCode skips them
        /// when reading an IRC line.
        /// </summary>
        [XmlIgnore]
        public List<string> HexStrings { get { 
            var res= new List<string>();
            int i = 1;
            foreach(var code in Codes)
            {
                var end = i < Codes.Count ? i.ToString("X2") : "FF";
                res.Add( (i-1).ToString("X2") + end + code.HexString);
                i++;
            }
            return res;
        } }

        /// <summary>
        /// XmlSerializer calls this by naming convention, so the Repetition attribute is written
        /// only when the function has more than one code.
        /// </summary>
        public bool ShouldSerializeRepetition()
        {
            return Codes.Count > 1;
        }

        /// <summary>
        /// XML content replaces the label, repetition and codes of this instance, whereas IRC
        /// content is parsed and its codes appended to whatever Codes already holds.
        /// </summary>
        public void Load(string path)
        {
            if(UseXml(path))
            {
                var function = (Function) Xml.Read(path, GetType());

                Label = function.Label;
                Repetition = function.Repetition;
                Codes.Clear();
                foreach(var code in function.Codes)
                {
                    Codes.Add(code);
                }
            }
            else
            {
                Parse(path);
            }

        }

        /// <summary>
        /// Writes XML unless the path ends in .IRC. The IRC layout has at least three IRCode_
        /// slots, with empty ones written as "IRCode_n=". With csv set, a signal table is also
        /// written beside the file with the extension changed to CSV.
        /// </summary>
        public void Save(string path, int version = 1, bool csv = false)
        {
            if(UseXml(path))
            {
                Xml.Write(path, this);
            }
            else
            {
                var lines = new List<string>
                {
                    "SingleCode:",
                    "{",
                    "Type=IR Single Code",
                    "FileVersion=" + version,
                    "IRCodeFormatVersion=1",
                    "Date="+ DateTime.Now
                };

                var enumerator = HexStrings;
                
                var prefix = "IRCode_";

                for( int i = 1; i <= Codes.Count; i++)
                {
                    lines.Add($"{prefix}{i}={enumerator[i-1]}");
                }

                // Pads missing slots up to three; with three or more codes this loop adds nothing.
                for( int i = Codes.Count+1; i <= 3; i++)
                {
                    lines.Add($"{prefix}{i}=");
                }
                lines.Add("}\r\n");
                File.WriteAllLines(path, lines.ToArray());
            }

            if(csv)
            {
                var lines = new List<string>();
                lines.Add("Code;Frame;Time;X-Axis [us];Signal (log.)");
                lines.Add("1;1;;0;0");
                lines.Add(";;;0;1");

                // us accumulates the running time across all codes and frames. isPulse alternates
                // the signal level with every time entry and is not reset between frames.
                var us = 0;
                var isPulse = true;
                var codeCount = 1;
                foreach(var code in Codes)
                {
                    var frameCount = 1;
                    foreach(var frame in code.Frames)
                    {
                        var lastTimeIndex = 1;
                        foreach(var time in frame.Times)
                        {
                            us += time;
                            // Each time produces a row at the end of its interval, plus an extra
                            // row at the same instant with the new level, except after a frame's
                            // last time. Example: times 500 and 300 from us 0 give rows at 500
                            // level 1, 500 level 0 and 800 level 0.
                            lines.Add($"{codeCount};{frameCount};{time};{us};{(isPulse?"1":"0")}");
                            isPulse = !isPulse;

                            if(lastTimeIndex < frame.Times.Count)
                            {
                                lines.Add($";;;{us};{(isPulse?"1":"0")}");
                                lastTimeIndex++;
                            }
                        }
                        // After each frame its pause is appended at level 0. Rows with the values
                        // 1.2 between frames and 1.4 between codes mark those boundaries.
                        us += code.FramePause;
                        lines.Add($";;{code.FramePause};{us};0");
                        if(frameCount < code.Frames.Count)
                        {
                            lines.Add($";;;{us};1.2");
                            lines.Add($";;;{us};1");
                            frameCount++;
                        }
                    }

                    if( codeCount < Codes.Count)
                    {
                        lines.Add($";;;{us};1.4");
                        lines.Add($";;;{us};1");
                        codeCount++;
                    }
                }

                File.WriteAllLines(Path.ChangeExtension(path, "CSV"), lines.ToArray());
            }
        }

        /// <summary>
        /// Only a non-empty extension equal to .IRC in any letter case selects the text format; no
        /// extension or any other extension means XML.
        /// </summary>
        private bool UseXml(string path)
        {
            var ext = Path.GetExtension(path);
            return !(ext.Length > 0 && ext.ToUpper().Equals(".IRC"));
        }

        /// <summary>
        /// Uses the file name as label when none is set. The file must match the ten-line layout
        /// that Save writes with version 1, otherwise nothing is read. Codes with frequency zero,
        /// such as empty slots, are dropped.
        /// </summary>
        private void Parse(string path)
        {
            if (string.IsNullOrEmpty(Label))
                Label = Path.GetFileNameWithoutExtension(path);

            var data = File.ReadAllLines(path);
            if (data.Length >= 10 &&
                data[0].Equals("SingleCode:") &&
                data[1].Equals("{") &&
                data[2].Equals("Type=IR Single Code") &&
                data[3].Equals("FileVersion=1") &&
                data[4].Equals("IRCodeFormatVersion=1") &&
                data[5].StartsWith("Date=") &&
                data[6].StartsWith("IRCode_1=") &&
                data[7].StartsWith("IRCode_2=") &&
                data[8].StartsWith("IRCode_3=") &&
                data[9].Equals("}"))
            {
                for (int i = 6; i <= 8; i++)
                {
                    var code = new Code(data[i]);
                    if (code.Frequency > 0)
                        Codes.Add(code);
                }
            }
        }
    }

    /// <summary>
    /// Holds one IR code: a repetition count, a frequency stored times 100, a pause added to each
    /// frame, and frames of times. It converts to and from the hex form used in IRC lines and CPF
    /// files.
    /// </summary>
    [Serializable]
    public class Code
    {
        /// <summary>
        /// Hex times are stored times divided by 0.8, so a stored 800 becomes 1000 in hex and back.
        /// </summary>
        private const double HexTimeFactor = 0.800;
        /// <summary>
        /// 255 in hex data marks endless repetition and is held as N (0) in memory;
        /// RepetitionString shows it as "N".
        /// </summary>
        private const int Ne50 = 255;
        private const int N = 0;
        /// <summary>
        /// Minimum frame pause applied after parsing, unless a frame repeats endlessly.
        /// </summary>
        private const int MinFramePause = 280000;
        /// <summary>
        /// Cached code type, null until Type is first read or set.
        /// </summary>
        private CodeType? type;

        public Code()
        {
            Frames = new List<Frame>();
            type = null;
            Toggle = true;
        }
        public Code(uint repetition, uint frequency, uint pause, List<Frame> frames = null) : this()
        {
            Repetition = (int) repetition;
            Frequency = (int) frequency;
            FramePause = (int) pause;

            if (frames != null)
            {
                Frames.AddRange(frames);
            }
        }

        public Code(string data) : this()
        {
            if (data.Length > 0)
            {
                ParseCode(data);
            }
        }

        [XmlIgnore]
        public int Repetition { get; set; }

        [XmlAttribute("Repetition")]
        public string RepetitionString
        {
            get { return Repetition != N ? Repetition.ToString() : "N"; }
            set { Repetition = "N".Equals(value) ? N : int.Parse(value); }
        }

        [XmlIgnore]
        public int Frequency { get; set; }

        [XmlAttribute("Frequency")]
        public string FrequencyString
        {
            // Frequency is an integer times 100, always with the invariant culture: "36.00" parses
            // to 3600 and 3600 formats back as "36.00".
            get { return (Math.Round(Frequency/100.0, 2)).ToString("00.00", System.Globalization.CultureInfo.InvariantCulture); }
            set { Frequency = (int) (double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)*100); }
        }

        [XmlAttribute]
        public int FramePause { get; set; }

        [XmlElement("Frame")]
        public List<Frame> Frames { get; set; }

        [XmlAttribute]
        public CodeType Type
        {
            // The first read runs GetCodeType, which can also change Toggle. Reading Type
            // directly, through HexString or through ShouldSerializeType may therefore alter
            // Toggle once. A set value is never recomputed.
            get { return (type ?? (type = GetCodeType())).Value; }
            set { type = value; }
        }

        [XmlAttribute]
        public bool Toggle { get; set; }

        public bool ShouldSerializeType()
        {
            return Type != CodeType.Unknown;
        }

        public bool ShouldSerializeToggle()
        {
            // Toggle defaults to true, so the attribute is written only for RC5 or RC6 codes where
            // it is false.
            return (Type == CodeType.RC5 || Type == CodeType.RC6) && !Toggle;
        }

        [XmlIgnore]
        public string HexString
        {
            get
            {
                int f = Frequency;

                // For recognised codes the toggle flag travels in the last decimal digit of the
                // frequency. A toggling code is rounded to a multiple of 10 (3603 becomes 3600); a
                // non-toggling one on a multiple of 10 is moved off it (3600 becomes 3601).
                // GetCodeType reads it back as Frequency % 10 == 0.
                if (Type != CodeType.Unknown)
                {
                    if( Toggle)
                    {
                        f = ((int) System.Math.Round((double) Frequency/10, 0)*10);
                    }
                    else if( f % 10 == 0)
                    {
                        f++;
                    }
                }

                // Layout: repetition byte (255 for endless), two frequency bytes, frame count
                // byte, an eight-byte header per frame, then all times as two-byte values. Each
                // header holds the frame's first index into the time list (two bytes), its time
                // count, its repetition, and its total duration in hex units (four bytes). That
                // duration is FramePause plus its times.
                string hex = ToHexString(Repetition == N ? Ne50 : Repetition) + ToHexString(f, 2) +
                             ToHexString(Frames.Count);

                int startPos = 0;
                string times = string.Empty;

                foreach (Frame frame in Frames)
                {
                    int timesCount = frame.Times.Count;
                    int du = 0;
                    foreach (int time in frame.Times)
                    {
                        int ht = (int)System.Math.Round(time/HexTimeFactor);
                        // Times above 65535 hex units are capped to fit two bytes, while the frame
                        // total still uses the uncapped sum.
                        times += ToHexString(ht > 65535 ? 65535 : ht, 2);
                        du += time;
                    }

                    hex += ToHexString(startPos, 2) + ToHexString(timesCount) +
                           (frame.Repetition == N ? ToHexString(Ne50) : ToHexString(frame.Repetition)) +
                           ToHexString((int)System.Math.Round((FramePause + du)/HexTimeFactor), 4);

                    startPos += timesCount;
                }
                return hex + times;
            }
        }

        /// <summary>
        /// Writes value as len bytes, least significant first, two uppercase hex digits each: 3600
        /// with len 2 gives "100E" (16 then 14).
        /// </summary>
        private string ToHexString(int value, int len = 1)
        {
            var res = (value%256).ToString("X2");

            for (int i = 1; i < len; i++)
            {
                value /= 256;
                res += (value%256).ToString("X2");
            }

            return res;
        }

        private bool ParseCode(string data)
        {
            // IRC lines carry "IRCode_n=" (nine characters) plus the four hex digits of the index
            // bytes HexStrings adds, so the code itself starts at character 13.
            if (data.StartsWith("IRCode_") && data.Length > 13)
            {
                data = data.Substring(13);
            }


            // Shorter strings are ignored, leaving no frames and frequency 0. Offsets below count
            // hex characters, two per byte, with sixteen-character frame headers starting at 8,
            // matching HexString.
            if (data.Length > 30)
            {
                //repetition number
                Repetition = GetByteValues(data, 0);
                if (Repetition == Ne50)
                    Repetition = N;
                
                // frequenz x 100
                Frequency = GetByteValues(data, 2, 2);
                //number of frames / parts
                int numberOfFrames = GetByteValues(data, 6);
                int startByte = 8;
                bool endless = false;

                for (int i = 0; i < numberOfFrames; i++)
                {
                    int framePos = 8 + i*16;
                    // The time count times four gives the characters this frame's times occupy.
                    int frameLength = GetByteValues(data, framePos + 4)*4;
                    uint frameRepetition = (uint) GetByteValues(data, framePos + 6);

                    if (frameRepetition == Ne50)
                    {
                        endless = true;
                        frameRepetition = N;
                    }

                    // Total frame duration converted back from hex units; the times before the
                    // last are subtracted from it below.
                    int totalFrameTime = (int)System.Math.Round(GetByteValues(data, framePos + 8, 4)*HexTimeFactor);

                    var frame = new Frame(frameRepetition);

                    // Time data begins after all headers, and startByte advances by each frame's
                    // length so frames are read in sequence.
                    string puls = data.Substring(startByte + numberOfFrames*16, frameLength);
                    for (int t = 0; t < puls.Length; t += 4)
                    {
                        int time = (int)System.Math.Round(GetByteValues(puls, t, 2)*HexTimeFactor);
                        if (t < puls.Length - 4)
                        {
                            totalFrameTime -= time;
                        }

                        frame.Times.Add(time);
                    }

                    int lastTimesIndex = frame.Times.Count - 1;
                    // The last time absorbs whatever of the total the other times do not cover.
                    // Example: total 10000 with times 500, 300, 400 leaves 9200, which replaces
                    // 400.
                    if (totalFrameTime > frame.Times[lastTimesIndex])
                        frame.Times[lastTimesIndex] = totalFrameTime;
                    Frames.Add(frame);
                    startByte += frameLength;
                }

                // FramePause is not read from the hex data. It stays 0 from construction and is
                // raised to the minimum here unless a frame repeats endlessly.
                if (FramePause < MinFramePause && !endless)
                    FramePause = MinFramePause;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads len bytes from hex text, least significant first: "100E" with len 2 gives 0x10 +
        /// 0x0E*256 = 3600.
        /// </summary>
        private int GetByteValues(string data, int pos, int len = 1)
        {
            int value = Convert.ToInt16(data.Substring(pos, 2), 16);
            var faktor = 256;
            for (int i = 1; i < len; i++)
            {
                value += Convert.ToInt16(data.Substring(pos + i*2, 2), 16)*faktor;
                faktor *= 256;
            }
            return value;
        }

        /// <summary>
        /// Recognises RC5 or RC6 only for codes with exactly one frame and a frequency strictly
        /// between 3550 and 3650, or exactly 3500. The first time picks the candidate: 800..960 for
        /// RC5, above 2600 and below 2760 for RC6. The loop checks every time except the first and
        /// last, and time sums all of them except the last.
        /// </summary>
        private CodeType GetCodeType()
        {
            Frame f = Frames.Count > 0 ? Frames[0] : null;
            if (Frames.Count == 1)
            {
                var c = f.Times.Count;
                var start = f.Times[0];
                var time = start;
                if (Frequency > 3550 && Frequency < 3650 || Frequency == 3500)
                {
                    bool isRc5 = start >= 800 && start <= 960;
                    bool isRc6 = start > 2600 && start < 2760;

                    for (int i = 1; i < c - 1; i++)
                    {
                        start = f.Times[i];
                        time += start;

                        if (isRc5)
                        {
                            // RC5 times must be one unit (800..960) or two units (1600..1920).
                            if (start < 800 || start > 1920 || (start > 960 && start < 1600))
                                return CodeType.Unknown;
                        }
                        else if (isRc6)
                        {
                            if (i == 1)
                            {
                                // For RC6 the running sums after the second and third times must
                                // fall in fixed windows. Later times must be 400..480 or 800..960,
                                // or else 1240..1400 while the running sum is 6400..9600.
                                if ( time < 3468 || time > 3628)
                                    return CodeType.Unknown;
                            }
                            else if( i == 2)
                            {
                                if (time < 3940 || time > 4100)
                                    return CodeType.Unknown;
                            }
                            else
                            {
                                if (start < 400 || start > 960 || (start > 480 && start < 800))
                                {
                                    // no bitcode
                                    if( time < 6400 || time > 9600 ||
                                        start < 1240 || start > 1400)
                                        return CodeType.Unknown;
                                }
                            }
                        }
                    }

                    // Toggle is derived from the frequency digit whenever the sum reaches 22400,
                    // even if no type then matches. The time count and an upper bound on the sum
                    // decide the type.
                    if (time >= 22400)
                    {
                        Toggle = (Frequency % 10) == 0;

                        if (isRc5 && c >= 15 && c <= 28 && time <= 24960)
                        {
                            return CodeType.RC5;
                        }

                        if (isRc6 && c >= 24 && c <= 45 && time <= 23600)
                        {
                            return CodeType.RC6;
                        }
                    }
                }
            }

            return CodeType.Unknown;
        }
    }

    /// <summary>
    /// Extracts remote-control content from a program file. The whole file is held as Latin-1 text,
    /// so each character stands for one byte, and multi-byte numbers are read least significant
    /// byte first.
    /// </summary>
    public class CPF
    {
        private string data = string.Empty;
        private List<string> codeHexStrings = new List<string>();
        private List<string> texts = new List<string>();
        private List<Icon> icons = new List<Icon>();
        private List<Entry> screens = new List<Entry>();
        private string menuTable = string.Empty;
        private Entry root = new Entry(null);
        /// <summary>
        /// Menu table indices already read; this stops recursion when records link back to each
        /// other.
        /// </summary>
        private HashSet<int> visitedMenuEntries = new HashSet<int>();

        public CPF(string path)
        {
            data = File.ReadAllText(path, Encoding.GetEncoding("ISO-8859-1"));
        }

        /// <summary>
        /// The caller's collection becomes the root's children, so top-level entries land there
        /// directly. Returns 0 when the file is not recognised, otherwise ParseDCD's result.
        /// </summary>
        public static int ParseIR(string path, ObservableCollection<Entry> entries)
        {
            var c = new CPF(path);
            c.root.Entries = entries;
            return c.ParseIR();
        }

        public override string ToString()
        {
            return data;
        }

        private int ParseIR()
        {
            // Only files with the expected header and a device record whose DT byte is one of
            // three accepted values are parsed.
            bool isCPC256 = false;
            // is Jalvetia CPF-File?
            if (data.Substring(0, 19).Equals("\u0012Jalvetia File Format") &&
                data.IndexOf("1314_PCPS_PROGRAM_FILE", 19, 30) >= 0)
            {
                // has devce VX(256), V1(50), V*(#)
                int index = data.IndexOf("Devs") + 4;
                // The scan stops at the first Dev tag with no DT within 25 characters after it.
                while (index >= 0)
                {
                    index = data.IndexOf("Dev", index + 3);
                    if (index >= 0)
                    {
                        index = data.IndexOf("DT", index + 3, 25);
                        if (index >= 0)
                        {
                            int device = GetByteValues(data, index + 3);
                            if (device == 86 || device == 49 || device == 42)
                            {
                                isCPC256 = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!isCPC256)
                return 0;

            // find DSL
            int pos = data.IndexOf("DSL");
            // DATA must follow DSL within 100 characters. The data length sits in eight bytes
            // starting five characters after the tag, and the code data follows them.
            if (pos >= 0)
            {
                // find DATA
                pos = data.IndexOf("DATA", pos + 4, 100);
                if (pos >= 0)
                {
                    pos = pos + 5;
                    int dataLength = GetByteValues(data, pos, 8);
                    ParseDSL(data.Substring(pos + 8, dataLength));
                }
            }

            // find DCD
            pos = data.IndexOf("DCD");
            // The DCD block is a fixed 8188 characters starting 11 past a CD tag found within 40
            // characters. ParseDSL runs first because GetFunction resolves code indices against
            // its list.
            if (pos >= 0)
            {
                // find CD
                pos = data.IndexOf("CD", pos + 4, 40);
                if (pos >= 0)
                {
                    return ParseDCD(data.Substring(pos + 11, 8188));
                }
            }

            return 0;
        }

        /// <summary>
        /// Splits the code data into one hex string per code. The first two bytes give the count n,
        /// followed by n-1 end offsets in two-byte words from byte 4, and codes begin at byte 2 +
        /// 2n. Example: n = 3 puts the codes at byte 8, the first two ending at word offsets read
        /// from bytes 4 and 6, the last running to the end.
        /// </summary>
        private void ParseDSL(string dsl)
        {
            int numberOfByteValues = GetByteValues(dsl, 0, 2);
            int startCodes = 2 + numberOfByteValues*2;

            int startBind = 0;
            for (int i = 0; i < numberOfByteValues - 1; i++)
            {
                int endBind = GetByteValues(dsl, i*2 + 4, 2)*2;

                string hex = GetHexString(dsl.Substring(startCodes + startBind, endBind - startBind));
                startBind = endBind;
                codeHexStrings.Add(hex);
            }

            codeHexStrings.Add(GetHexString(dsl.Substring(startCodes + startBind)));
        }

        /// <summary>
        /// Only VX and V1 device ids are parsed. Header words at 2, 10, 18 and 26 hold 512, 513,
        /// 514 and 515 when the menu table, screens, texts and icons are present, with each
        /// section's length and offset in later words. Texts are read first and screens next
        /// because the screen parser and GetMenu both look them up.
        /// </summary>
        private int ParseDCD(string dcd)
        {
            bool isCPC256 = GetByteValues(dcd, 0, 2) == (int) Device.VX;
            if (isCPC256 || GetByteValues(dcd, 0, 2) == (int) Device.V1)
            {
                if (GetByteValues(dcd, 18, 2) == 514)
                {
                    var startPos = GetByteValues(dcd, 24, 2);
                    var dataLength = GetByteValues(dcd, 22, 2);
                    var x = GetByteValues(dcd, startPos + dataLength - 2, 2);

                    // The table starts with an item count and one word offset per item. Items lie
                    // between consecutive offsets, and the last ends at a position derived from
                    // the section length.
                    var numberOfItems = GetByteValues(dcd, startPos, 2)*2;
                    startPos += 2;
                    var stop = GetByteValues(dcd, startPos, 2);
                    for (int i = 0; i < numberOfItems; i += 2)
                    {
                        var datastart = GetByteValues(dcd, startPos + 2 + i, 2)*2;
                        if (i + 2 >= numberOfItems)
                        {
                            datastart = dataLength - numberOfItems - 4;
                        }
                        var textHex = dcd.Substring(startPos + stop + numberOfItems, datastart - stop);

                        // Each text ends at its first NUL character.
                        texts.Add(textHex.Substring(0, textHex.IndexOf('\0')));

                        stop = datastart;
                    }
                }

                if (GetByteValues(dcd, 10, 2) == 513)
                {
                    var test = GetByteValues(dcd, 12, 2);
                    var startPos = GetByteValues(dcd, 16, 2);
                    var dataLength = GetByteValues(dcd, 14, 2);
                    var x = GetByteValues(dcd, startPos + dataLength - 2, 2);

                    var numberOfItems = GetByteValues(dcd, startPos, 2)*2;
                    startPos += 2;
                    var stop = GetByteValues(dcd, startPos, 2);

                    for (int i = 0; i < numberOfItems; i += 2)
                    {
                        var datastart = GetByteValues(dcd, startPos + 2 + i, 2)*2;
                        if (i + 2 >= numberOfItems)
                        {
                            datastart = dataLength - numberOfItems - 4;
                        }
                        var screen = dcd.Substring(startPos + stop + numberOfItems, datastart - stop);

                        // The first word of a screen is its kind and decides where title, subtitle
                        // and buttons sit. GetFunction takes the offset of a two-byte label text
                        // index and of a one-byte code index; a WildCard_2 screen has labels at 2
                        // and 4 and codes at bytes 6 and 7.
                        var kind = GetByteValues(screen, 0, 2);
                        Entry entry = new Entry();
                        entry.Type = kind;
                        switch (kind)
                        {
                            case (int)ScreenType.WildCard_2:
                                entry.Functions.Add(GetFunction(screen, 2, 6));
                                entry.Functions.Add(GetFunction(screen, 4, 7));
                                break;
                            case (int)ScreenType.WildCard_4:
                                entry.Functions.Add(GetFunction(screen, 2, 10));
                                entry.Functions.Add(GetFunction(screen, 4, 11));
                                entry.Functions.Add(GetFunction(screen, 6, 12));
                                entry.Functions.Add(GetFunction(screen, 8, 13));
                                break;
                            case (int)ScreenType.MainMenu:
                                entry.Title = GetText(GetByteValues(screen, 2, 2));
                                entry.SubTitle = GetText(GetByteValues(screen, 4, 2));
                                entry.Functions.Add(GetFunction(screen, 6, 10));
                                entry.Functions.Add(GetFunction(screen, 8, 11));
                                break;
                            case (int)ScreenType.Color_4:
                                entry.Title = GetText(GetByteValues(screen, 2, 2));
                                entry.SubTitle = GetText(GetByteValues(screen, 4, 2));
                                entry.Functions.Add(GetFunction(screen, 6, 14));
                                entry.Functions.Add(GetFunction(screen, 8, 15));
                                entry.Functions.Add(GetFunction(screen, 10, 16));
                                entry.Functions.Add(GetFunction(screen, 12, 17));
                                break;
                            case (int)ScreenType.Color_6:
                                entry.Title = GetText(GetByteValues(screen, 2, 2));
                                entry.Functions.Add(GetFunction(screen, 4, 16));
                                entry.Functions.Add(GetFunction(screen, 6, 17));
                                entry.Functions.Add(GetFunction(screen, 8, 18));
                                entry.Functions.Add(GetFunction(screen, 10, 19));
                                entry.Functions.Add(GetFunction(screen, 12, 20));
                                entry.Functions.Add(GetFunction(screen, 14, 21));
                                break;
                            case (int)ScreenType.Number_13:
                                entry.Title = GetText(GetByteValues(screen, 2, 2));
                                entry.Functions.Add(GetFunction(screen, 4, 28));
                                entry.Functions.Add(GetFunction(screen, 6, 29));
                                entry.Functions.Add(GetFunction(screen, 8, 30));
                                entry.Functions.Add(GetFunction(screen, 10, 31));
                                entry.Functions.Add(GetFunction(screen, 12, 32));
                                entry.Functions.Add(GetFunction(screen, 14, 33));
                                entry.Functions.Add(GetFunction(screen, 16, 34));
                                entry.Functions.Add(GetFunction(screen, 18, 35));
                                entry.Functions.Add(GetFunction(screen, 20, 36));
                                entry.Functions.Add(GetFunction(screen, 22, 37));
                                entry.Functions.Add(GetFunction(screen, 24, 38));
                                entry.Functions.Add(GetFunction(screen, 26, 39));
                                break;
                            case (int)ScreenType.ThreeButton:
                                entry.Functions.Add(GetFunction(screen, 2, 4));
                                break;
                        }
                        // Screens of every kind, including unmatched ones, are added so list
                        // positions match the screen indices in the menu table.
                        screens.Add(entry);

                        stop = datastart;
                    }
                }

                // Icons are read only for VX. There is one four-byte icon record (type word, text
                // index word) per eight-byte menu record, counted from the menu length minus its
                // final word.
                if( GetByteValues(dcd, 2, 2) == 512)
                {
                    var startPos = GetByteValues(dcd, 8, 2);
                    var dataLength = GetByteValues(dcd, 6, 2);
                    menuTable = dcd.Substring(startPos, dataLength);
                    dataLength -= 2;
                    var x = GetByteValues(menuTable, dataLength, 2);

                    if (isCPC256)
                    {
                        if (GetByteValues(dcd, 26, 2) == 515)
                        {
                            var start = GetByteValues(dcd, 32, 2);
                            var length = GetByteValues(dcd, 30, 2);
                            x = GetByteValues(dcd, start + length - 2, 2);

                            var iconCount = dataLength/8;
                            for (int i = 0; i < iconCount; i++)
                            {
                                icons.Add(new Icon((IconType)GetByteValues(dcd, start, 2), GetText(GetByteValues(dcd, start + 2, 2))));
                                start += 4;
                            }
                        }
                    }

                    // all entries are hirarchic
                    GetMenu(root);
                }

                // The result depends only on whether the device is VX.
                return isCPC256 ? 102 : 1;
            }

            return 0;
        }

        /// <summary>
        /// Each eight-byte menu record holds the next sibling, first child, name text index and
        /// screen index, with 65535 meaning none. A record with a screen reuses the parsed screen
        /// Entry, and one with only a child becomes a submenu filled recursively. One with neither
        /// is not added to the parent. Siblings are followed by recursing on next.
        /// </summary>
        private void GetMenu(Entry parent, int index = 0)
        {
            // every menu table entry is read only once
            if (!visitedMenuEntries.Add(index))
                return;

            var startPos = index*8;
            var next = GetByteValues(menuTable, startPos, 2);
            var child = GetByteValues(menuTable, startPos + 2, 2);
            var name = texts[GetByteValues(menuTable, startPos + 4, 2)];
            var kind = GetByteValues(menuTable, startPos + 6, 2);
            
            var entry = new Entry( name);
            // Parent is assigned only when the parent's Name is not null.
            if(parent.Name != null)
            {
                entry.Parent = parent;
            }

            if( kind != 65535)
            {
                entry = screens[kind];
                entry.Name = name;
                if(parent.Name != null)
                {
                    entry.Parent = parent;
                }
                parent.Entries.Add(entry);
            }
            else if( child != 65535)
            {
                entry.Type = (int) ScreenType.Submenu;
                GetMenu(entry, child);
                parent.Entries.Add(entry);
            }

            // The icon is chosen by menu record index, not by screen index.
            entry.Icon = GetIcon(index);

            if( next != 65535)
            {
                GetMenu(parent, next );
            }
        }

        private Icon GetIcon(int index)
        {
            if (index < icons.Count)
                return icons[index];

            return null;
        }

        /// <summary>
        /// Out-of-range indices give an empty string instead of throwing.
        /// </summary>
        private string GetText(int index)
        {
            if (index < texts.Count)
                return texts[index];

            return string.Empty;
        }

        /// <summary>
        /// Builds a button with a label from a two-byte text index and codes from a one-byte index
        /// into the DSL code list. Each code hex string starts with its own index byte and the next
        /// code's index byte (255 ends), mirroring Function.HexStrings. At most three codes are
        /// chained, with code data from hex character 4.
        /// </summary>
        private Function GetFunction(string screen, int label, int code)
        {
            Function f = new Function();
            f.Label = GetText(GetByteValues(screen, label, 2));

            int index = GetByteValues(screen, code);
            if (index < codeHexStrings.Count)
            {
                string hex = codeHexStrings[index];
                f.Codes.Add(new Code(hex.Substring(4)));
                index = System.Convert.ToInt32( hex.Substring(2,2), 16);
                if (index != 255)
                {
                    hex = codeHexStrings[index];
                    f.Codes.Add(new Code(hex.Substring(4)));
                    index = System.Convert.ToInt32(hex.Substring(2, 2), 16);
                    if (index != 255)
                    {
                        hex = codeHexStrings[index];
                        f.Codes.Add(new Code(hex.Substring(4)));
                        index = System.Convert.ToInt32(hex.Substring(2, 2), 16);
                    }
                }
            }

            return f;
        }

        private string GetHexString(string data)
        {
            // Converts each character back to its byte and writes two uppercase hex digits per
            // byte without separators.
            return BitConverter.ToString(Encoding.GetEncoding("ISO-8859-1").GetBytes(data)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Reads len raw bytes, least significant first: bytes 0x02 0x02 give 514.
        /// </summary>
        private int GetByteValues(string data, int pos, int len = 1)
        {
            var bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(data.Substring(pos, len));
            int value = bytes[0];
            var faktor = 256;
            for (int i = 1; i < len; i++)
            {
                value += bytes[i] * faktor;
                faktor *= 256;
            }
            return value;
        }
    }
}
