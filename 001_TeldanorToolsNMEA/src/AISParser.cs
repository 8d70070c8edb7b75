/*
 * Reassembles AIS sentences of the VDO and VDM kinds from NMEA text and, on request, parses the
 * result. Each reader trims and checks the sentence and then hands it to AisVDMMessage.Read.
 * Fragments of multi-sentence messages go through one buffer that both readers share, keyed by
 * sequential message identifier and guarded by a lock on that dictionary. A call returns null
 * while a message is still incomplete, and returns the assembled message once its last fragment
 * arrives. The Parse methods are the Read methods with parsing turned on.
 */
using System;
using System.Collections.Generic;

namespace Teldanor.Tools.NMEA
{
    public class AISParser
    {
        /// <summary>
        /// Holds the first fragment of each pending multi-sentence message, keyed by its sequential
        /// message identifier; later fragments are appended to it. VDO and VDM sentences share this
        /// one dictionary. An entry is not removed once its message is complete; it stays until a
        /// new first sentence with the same identifier replaces it.
        /// </summary>
        private Dictionary<int, AisVDMMessage> _multiSentenceBuffer = new Dictionary<int, AisVDMMessage>();

        /// <summary>
        /// Same as ReadVDO with parsing on, so a completed message comes back already parsed.
        /// </summary>
        public AisVDMMessage ParseVDO(string input)
        {
            return ReadVDO(input, true);
        }

        /// <summary>
        /// Returns null for a fragment that does not complete a message. With parse false, the
        /// assembled message is returned without calling Parse.
        /// </summary>
        public AisVDMMessage ReadVDO(string input, bool parse)
        {
            input = input.Trim();
            // The length check is made on the trimmed text; shorter input throws
            // AisParserException before Read is called.
            if (input.Length < 20)
            {
                throw new AisParserException("vdo string is too short");
            }

            // Characters 3 to 5 must read VDO; for example "!AIVDO..." passes, while a VDM
            // sentence throws here.
            if (!input.Substring(3, 3).Equals("VDO"))
            {
                throw new AisParserException("missing vdo identifier");
            }

            // A null result from Read skips all buffering and is returned as is.
            AisVDMMessage m = AisVDMMessage.Read(input);
            if (m != null)
            {
                // Single-sentence messages, and those with a negative identifier, bypass the
                // buffer and are returned directly.
                if (m.TotalSentences > 1 && m.SequentialMessageIdentifier >=0)
                {
                    // The lock covers the lookup, the append and the replacement, so the stored
                    // fragment cannot change between the check and the update.
                    lock (_multiSentenceBuffer)
                    {
                        if (_multiSentenceBuffer.ContainsKey(m.SequentialMessageIdentifier))
                        {
                            AisVDMMessage s = _multiSentenceBuffer[m.SequentialMessageIdentifier];
                            if (s.TotalSentences == m.TotalSentences)
                            {
                                // Fragments are only appended when their sentence number directly
                                // follows the last one stored, so duplicates, out-of-order parts and
                                // parts after a lost one are not joined. The last part's fill bits
                                // are kept.
                                if (s.SentenceNumber + 1 == m.SentenceNumber)
                                {
                                    s.SentenceNumber = m.SentenceNumber;
                                    s.DataMessage = s.DataMessage + m.DataMessage;
                                    s.FillBits = m.FillBits;
                                    // Example: for a two-sentence message with identifier 3,
                                    // sentence 1 is stored and null is returned; sentence 2 finds
                                    // 1 + 1 == 2, appends its payload, and since 2 >= 2 the stored
                                    // message is returned.
                                    if (m.SentenceNumber >= m.TotalSentences)
                                        m = s;
                                    else
                                        m = null;
                                }
                                else
                                {
                                    // Any other sentence number discards the fragment,
                                    // unless it is a new first sentence, which restarts the buffer
                                    // for that identifier.
                                    if (m.SentenceNumber == 1)
                                        _multiSentenceBuffer[m.SequentialMessageIdentifier] = m;
                                    m = null;
                                }
                            }
                            else
                            {
                                // When the total sentence counts disagree, the current fragment is
                                // dropped, and only a first sentence replaces the stored one.
                                if (m.SentenceNumber == 1)
                                    _multiSentenceBuffer[m.SequentialMessageIdentifier] = m;
                                m = null;
                            }
                        }
                        else
                        {
                            // With no stored fragment, only sentence 1 opens a buffer entry; any
                            // later fragment that arrives first is dropped.
                            if (m.SentenceNumber == 1)
                                _multiSentenceBuffer.Add(m.SequentialMessageIdentifier, m);
                            m = null;
                        }
                    }
                }

                // Parse runs only on a complete message; for a multi-sentence message it runs on
                // the buffered object itself.
                if ((m != null) && (parse))
                {
                    m.Parse();
                }
            }
            return m;
        }

        public AisVDMMessage ParseVDM(string input)
        {
            return ReadVDM(input, true);
        }

        /// <summary>
        /// Works like ReadVDO but requires the VDM identifier, and it uses the same buffer and
        /// ordering rules.
        /// </summary>
        public AisVDMMessage ReadVDM(string input, bool parse)
        {
            input = input.Trim();
            if (input.Length < 20)
            {
                throw new AisParserException("vdm string is too short");
            }

            if (!input.Substring(3, 3).Equals("VDM"))
            {
                throw new AisParserException("missing vdm identifier");
            }
           
            AisVDMMessage m = AisVDMMessage.Read(input);
            if (m != null)
            {
                if (m.TotalSentences > 1 && m.SequentialMessageIdentifier >= 0)
                {
                    lock (_multiSentenceBuffer)
                    {
                        if (_multiSentenceBuffer.ContainsKey(m.SequentialMessageIdentifier))
                        {
                            AisVDMMessage s = _multiSentenceBuffer[m.SequentialMessageIdentifier];
                            if (s.TotalSentences == m.TotalSentences)
                            {
                                // As in ReadVDO, only the next sentence number in sequence is
                                // appended, and the last fragment's fill bits are kept.
                                if (s.SentenceNumber + 1 == m.SentenceNumber)
                                {
                                    s.SentenceNumber = m.SentenceNumber;
                                    s.DataMessage = s.DataMessage + m.DataMessage;
                                    s.FillBits = m.FillBits;
                                    if (m.SentenceNumber >= m.TotalSentences)
                                        m = s;
                                    else
                                        m = null;
                                }
                                else
                                {
                                    // An out-of-sequence fragment is dropped; a new first sentence
                                    // restarts the entry.
                                    if (m.SentenceNumber == 1)
                                        _multiSentenceBuffer[m.SequentialMessageIdentifier] = m;
                                    m = null;
                                }
                            }
                            else
                            {
                                // Counts that disagree drop the current fragment; only a first
                                // sentence replaces the stored one.
                                if (m.SentenceNumber == 1)
                                    _multiSentenceBuffer[m.SequentialMessageIdentifier] = m;
                                m = null;
                            }
                        }
                        else
                        {
                            // Only sentence 1 can open an entry; a later fragment that arrives
                            // first is dropped.
                            if (m.SentenceNumber == 1)
                                _multiSentenceBuffer.Add(m.SequentialMessageIdentifier, m);
                            m = null;
                        }
                    }
                }

                if ((m != null) && (parse))
                {
                    m.Parse();
                }
            }
            return m;
        }

    }
}
