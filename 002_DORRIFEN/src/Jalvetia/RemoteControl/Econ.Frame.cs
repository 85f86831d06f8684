/*
 * Holds a repetition count and a list of timing values for one frame, exposing both to XML only
 * through string attributes that convert on every get and set.
 */
namespace Jalvetia.RemoteControl
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class Frame
    {
        public Frame()
        {
            Times = new List<int>();
        }

        public Frame(uint rep, List<uint> times = null)
            : this()
        {
            Repetition = (int)rep;
            if (times != null)
                for (int i = 0; i < times.Count; i++)
                    Times.Add((int)times[i]);
        }

        #region XML Attributes

        [XmlIgnore]
        public int Repetition { get; set; }

        [XmlAttribute("Repetition")]
        public string RepetitionString
        {
            // A count of 0 is written as "N", and "N" reads back as 0; any other text must parse
            // as an int.
            get { return Repetition == 0 ? "N" : Repetition.ToString(); }
            set { Repetition = "N".Equals(value) ? 0 : int.Parse(value); }
        }

        [XmlIgnore]
        public List<int> Times { get; set; }

        [XmlAttribute("Times")]
        public string TimesString
        {
            // Joins values with commas and semicolons in turn, so [10, 20, 30, 40] becomes
            // "10,20;30,40". An empty list yields null, so the attribute is left out.
            get
            {
                string str = Times.Count > 0 ? Times[0].ToString() : string.Empty;
                for (int i = 1; i < Times.Count; i++)
                    str += (i % 2 == 1 ? "," : ";") + Times[i].ToString();
                return str.Length > 0 ? str : null;
            }
            set
            {
                // Both separators split alike, so the pairing is not checked on read.
                char[] chars = new[] { ',', ';' };
                Times = new List<int>();

                foreach (var str in value.Split(chars))
                    Times.Add(int.Parse(str));
            }
        }
        #endregion
    }
}
