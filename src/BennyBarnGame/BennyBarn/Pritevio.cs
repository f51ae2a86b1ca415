/*
 * Plays the BennyBarn game's word and voice audio. SetWords turns a list of one or two word-family
 * keys into stored clip names and re-rolls alternate clips in the word table. TimeoutPrompt,
 * GameExplanation and Thank build their voice sequences from those stored names, so SetWords
 * should run first; until it does, the names are empty strings. Several sequences pass private
 * callbacks to AudioManager.Enqueue, and those callbacks are how control returns to
 * bennyBarnGame's Presentation and Gameplay methods. Clear stops coroutines, the audio queue and
 * voice sounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BennyBarn
{
    /// <summary>
    /// A component that only holds audio state; it starts no playback by itself and acts only when
    /// its public methods are called.
    /// </summary>
    public class Pritevio : MonoBehaviour
    {
        /// <summary>
        /// Hidden in the inspector, so other code must assign it. It must be non-null before any
        /// queued callback runs, because each callback dereferences it.
        /// </summary>
        [HideInInspector]
        public BennyBarnGame bennyBarnGame = null;

        /// <summary>
        /// Maps an uppercase word key to the clip name SayWord plays. SetWords rewrites the entries
        /// for DIP, HIP, LIP, RIP, SIP, HOP, POP and OT on every call. All other entries stay as
        /// written here.
        /// </summary>
        private Dictionary<string, string> WordAudio = new Dictionary<string, string>()
        {
            { "AD", "GBW_WH_71" },
            { "BAD", "GBW_WH_72" },
            { "DAD", "GBW_WH_73" },
            { "HAD", "GBW_WH_74" },
            { "MAD", "GBW_WH_75" },
            { "PAD", "GBW_WH_76" },
            { "SAD", "GBW_WH_77" },

            { "AN", "GBW_WH_78" },
            { "CAN", "GBW_WH_79" },
            { "FAN", "GBW_WH_80" },
            { "MAN", "GBW_WH_81" },
            { "PAN", "GBW_WH_82" },
            { "TAN", "GBW_WH_83" },

            { "AP", "GBW_WH_84" },
            { "CAP", "GBW_WH_85" },
            { "MAP_AP", "GBW_WH_85a" },
            { "NAP", "GBW_WH_86" },
            { "RAP", "GBW_WH_87" },
            { "TAP", "GBW_WH_88" },

            { "AR", "GBW_WH_89" },
            { "BAR", "GBW_WH_90" },
            { "CAR", "GBW_WH_91" },
            { "FAR", "GBW_WH_92" },
            { "JAR", "GBW_WH_93" },

            { "AT", "GBW_WH_94" },
            { "BAT", "GBW_WH_95" },
            { "FAT", "GBW_WH_96" },
            { "HAT", "GBW_WH_97" },
            { "MAT", "GBW_WH_98" },
            { "PAT", "GBW_WH_99" },
            { "SAT", "GBW_WH_100" },

            { "AY", "GBW_WH_101" },
            { "HAY", "GBW_WH_102" },
            { "LAY", "GBW_WH_103" },
            { "MAY", "GBW_WH_104" },
            { "PAY", "GBW_WH_105" },
            { "SAY", "GBW_WH_106" },

            { "EN", "GBW_WH_107" },
            { "DEN", "GBW_WH_108" },
            { "HEN", "GBW_WH_109" },
            { "MEN", "GBW_WH_110" },
            { "PEN", "GBW_WH_111" },
            { "TEN", "GBW_WH_112" },

            { "IN", "GBW_WH_113" },
            { "BIN", "GBW_WH_114" },
            { "FIN", "GBW_WH_115" },
            { "PIN", "GBW_WH_116" },
            { "TIN", "GBW_WH_117" },
            { "WIN", "GBW_WH_118" },

            { "IP", "GBW_WH_119" },
            { "DIP", "GBW_WH_120" },
            { "HIP", "GBW_WH_121" },
            { "LIP", "GBW_WH_122" },
            { "RIP", "GBW_WH_123" },
            { "SIP", "GBW_WH_124" },

            { "IT", "GBW_WH_125" },
            { "BIT", "GBW_WH_126" },
            { "FIT", "GBW_WH_127" },
            { "HIT", "GBW_WH_128" },
            { "KIT", "GBW_WH_129" },
            { "PIT", "GBW_WH_130" },
            { "SIT", "GBW_WH_131" },

            { "OG", "GBW_WH_132" },
            { "DOG", "GBW_WH_133" },
            { "FOG", "GBW_WH_134" },
            { "HOG", "GBW_WH_135" },
            { "JOG", "GBW_WH_136" },
            { "LOG", "GBW_WH_137" },

            { "OP", "GBW_WH_138" },
            { "BOP", "GBW_WH_139" },
            { "COP", "GBW_WH_140" },
            { "HOP", "GBW_WH_141" },
            { "MOP", "GBW_WH_142" },
            { "POP", "GBW_WH_143" },
            { "TOP", "GBW_WH_144" },

            { "OT", "GBW_WH_145" },
            { "COT", "GBW_WH_146" },
            { "DOT", "GBW_WH_147" },
            { "GOT", "GBW_WH_148" },
            { "HOT", "GBW_WH_149" },
            { "LOT", "GBW_WH_150" },
            { "NOT", "GBW_WH_151" },

            { "OW", "GBW_WH_152" },
            { "BOW", "GBW_WH_153" },
            { "LOW", "GBW_WH_154" },
            { "ROW", "GBW_WH_155" },
            { "TOW", "GBW_WH_156" },

            { "UG", "GBW_WH_157" },
            { "DUG", "GBW_WH_158" },
            { "HUG", "GBW_WH_159" },
            { "JUG", "GBW_WH_160" },
            { "MUG", "GBW_WH_161" },
            { "RUG", "GBW_WH_162" },
            { "TUG", "GBW_WH_163" },

            { "UN", "GBW_WH_164" },
            { "BUN", "GBW_WH_165" },
            { "FUN", "GBW_WH_166" },
            { "RUN", "GBW_WH_167" },
            { "SUN", "GBW_WH_168" }
        };

        /// <summary>
        /// Clip for the first (or only) word family. SetWords fills it, and the prompt methods
        /// enqueue it.
        /// </summary>
        private string wordFamilyName = string.Empty;
        /// <summary>
        /// Clip for the second word family. It is empty whenever SetWords got a single entry, and
        /// TimeoutPrompt, GameExplanation and Thank branch on that emptiness.
        /// </summary>
        private string wordFamilyName2 = string.Empty;
        /// <summary>
        /// Spelling clip, set only by the single-family branch of SetWords and enqueued only by
        /// TimeoutPrompt "FIRST_2".
        /// </summary>
        private string wordSpellName = string.Empty;
        /// <summary>
        /// Toggles between 0 and 1 on each WrongAnswer "THIRD_TYPE3" call. Nothing else resets it,
        /// so the alternation carries across rounds.
        /// </summary>
        private int wrongAnswerType3Choice = 0;

        /// <summary>
        /// Picks the prompt clips from the first one or two keys and refreshes the random alternate
        /// word clips.
        /// </summary>
        public void SetWords(List<string> words)
        {
            // A list with one entry takes the single-family branch. The list must not be empty,
            // since words[0] is read in both branches and an empty list throws
            // ArgumentOutOfRangeException.
            if (words.Count <= 1)
            {
                switch (words[0])
                {
                    case "AD":
                        wordFamilyName = "GBW_WH_17";
                        // "AD" has a family clip but leaves the spelling clip empty.
                        wordSpellName = string.Empty;
                        break;
                    case "AN":
                        wordFamilyName = "GBW_WH_18";
                        wordSpellName = "GBW_WH_199";
                        break;
                    case "AP":
                        wordFamilyName = "GBW_WH_19";
                        wordSpellName = "GBW_WH_200";
                        break;
                    case "AR":
                        wordFamilyName = "GBW_WH_20";
                        wordSpellName = "GBW_WH_201";
                        break;
                    case "AT":
                        wordFamilyName = "GBW_WH_21";
                        wordSpellName = "GBW_WH_202";
                        break;
                    case "AY":
                        wordFamilyName = "GBW_WH_22";
                        wordSpellName = "GBW_WH_203";
                        break;
                    case "EN":
                        wordFamilyName = "GBW_WH_23";
                        wordSpellName = "GBW_WH_204";
                        break;
                    case "IN":
                        wordFamilyName = "GBW_WH_24";
                        wordSpellName = "GBW_WH_205";
                        break;
                    case "IP":
                        wordFamilyName = "GBW_WH_25";
                        wordSpellName = "GBW_WH_206";
                        break;
                    case "IT":
                        wordFamilyName = "GBW_WH_26";
                        wordSpellName = "GBW_WH_207";
                        break;
                    case "OG":
                        wordFamilyName = "GBW_WH_27";
                        wordSpellName = "GBW_WH_208";
                        break;
                    case "OP":
                        wordFamilyName = "GBW_WH_28";
                        wordSpellName = "GBW_WH_209";
                        break;
                    case "OT":
                        wordFamilyName = "GBW_WH_29";
                        wordSpellName = "GBW_WH_210";
                        break;
                    case "OW":
                        wordFamilyName = "GBW_WH_30";
                        wordSpellName = "GBW_WH_211";
                        break;
                    case "UG":
                        wordFamilyName = "GBW_WH_31";
                        wordSpellName = "GBW_WH_212";
                        break;
                    case "UN":
                        wordFamilyName = "GBW_WH_32";
                        wordSpellName = "GBW_WH_213";
                        break;
                    // An unrecognised key leaves both names empty.
                    default:
                        wordFamilyName = string.Empty;
                        wordSpellName = string.Empty;
                        break;
                }

                // Clearing this keeps a second family from an earlier two-entry call out of the
                // single-family prompts, which choose their closing clip by testing it for
                // emptiness.
                wordFamilyName2 = string.Empty;
            }
            else
            {
                // Two or more entries: only words[0] and words[1] are read, and any further
                // entries are ignored. wordSpellName is not touched here, so it keeps whatever the
                // last single-family call stored.
                switch (words[0])
                {
                    case "AD":
                        wordFamilyName = string.Empty;
                        break;
                    case "AN":
                        wordFamilyName = "GBW_WH_35";
                        break;
                    case "AP":
                        wordFamilyName = "GBW_WH_36";
                        break;
                    case "AR":
                        wordFamilyName = "GBW_WH_37";
                        break;
                    case "AT":
                        wordFamilyName = "GBW_WH_38";
                        break;
                    case "AY":
                        wordFamilyName = "GBW_WH_39";
                        break;
                    case "EN":
                        wordFamilyName = "GBW_WH_40";
                        break;
                    case "IN":
                        wordFamilyName = "GBW_WH_41";
                        break;
                    case "IP":
                        wordFamilyName = "GBW_WH_42";
                        break;
                    case "IT":
                        wordFamilyName = "GBW_WH_43";
                        break;
                    case "OG":
                        wordFamilyName = "GBW_WH_44";
                        break;
                    case "OP":
                        wordFamilyName = "GBW_WH_45";
                        break;
                    case "OT":
                        wordFamilyName = "GBW_WH_46";
                        break;
                    case "OW":
                        wordFamilyName = "GBW_WH_47";
                        break;
                    case "UG":
                        wordFamilyName = "GBW_WH_48";
                        break;
                    case "UN":
                        wordFamilyName = "GBW_WH_49";
                        break;
                    default:
                        wordFamilyName = string.Empty;
                        break;
                }

                // For example, ["AT", "IN"] gives wordFamilyName "GBW_WH_38" and wordFamilyName2
                // "GBW_WH_56". A second key of "AD" or an unknown key leaves wordFamilyName2
                // empty, which makes later prompts take their single-family path.
                switch (words[1])
                {
                    case "AD":
                        wordFamilyName2 = string.Empty;
                        break;
                    case "AN":
                        wordFamilyName2 = "GBW_WH_50";
                        break;
                    case "AP":
                        wordFamilyName2 = "GBW_WH_51";
                        break;
                    case "AR":
                        wordFamilyName2 = "GBW_WH_52";
                        break;
                    case "AT":
                        wordFamilyName2 = "GBW_WH_53";
                        break;
                    case "AY":
                        wordFamilyName2 = "GBW_WH_54";
                        break;
                    case "EN":
                        wordFamilyName2 = "GBW_WH_55";
                        break;
                    case "IN":
                        wordFamilyName2 = "GBW_WH_56";
                        break;
                    case "IP":
                        wordFamilyName2 = "GBW_WH_57";
                        break;
                    case "IT":
                        wordFamilyName2 = "GBW_WH_58";
                        break;
                    case "OG":
                        wordFamilyName2 = "GBW_WH_59";
                        break;
                    case "OP":
                        wordFamilyName2 = "GBW_WH_60";
                        break;
                    case "OT":
                        wordFamilyName2 = "GBW_WH_61";
                        break;
                    case "OW":
                        wordFamilyName2 = "GBW_WH_62";
                        break;
                    case "UG":
                        wordFamilyName2 = "GBW_WH_63";
                        break;
                    case "UN":
                        wordFamilyName2 = "GBW_WH_64";
                        break;
                    default:
                        wordFamilyName2 = string.Empty;
                        break;
                }
            }

            // Each value is rebuilt from its base name rather than appended to, so "_ALT" never
            // stacks across calls. Each word rolls independently, so one call can mix plain and
            // alternate clips.
            WordAudio["DIP"] = "GBW_WH_120" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["HIP"] = "GBW_WH_121" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["LIP"] = "GBW_WH_122" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["RIP"] = "GBW_WH_123" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["SIP"] = "GBW_WH_124" + (Utilities.RandomBool() ? "_ALT" : string.Empty);

            WordAudio["HOP"] = "GBW_WH_141" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["POP"] = "GBW_WH_143" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
            WordAudio["OT"] = "GBW_WH_145" + (Utilities.RandomBool() ? "_ALT" : string.Empty);
        }

        /// <summary>
        /// Plays the clip for one word from WordAudio, restarting it if a source under that name
        /// already exists.
        /// </summary>
        public void SayWord(string word)
        {
            // The Dictionary indexer throws KeyNotFoundException for a word with no entry, such as
            // "MAP" (only "MAP_AP" is a key). Lookup is case-sensitive.
            AudioSource audioSource = AudioManager.GetAudioSourceByName(WordAudio[word]);

            // Stopping first means a repeated word restarts its clip instead of being layered over
            // itself.
            if (audioSource != null)
                audioSource.Stop();

            // Plays as SoundType.SFX, so the StopSoundOfType(SoundType.VO) calls elsewhere in this
            // class do not target word clips.
            AudioManager.Play(WordAudio[word], SoundType.SFX);
        }

        // --------------------------------------------------------
        // Communications between Audio and BennyBarnGame

        private void PresentationTutorial()
        {
            // These private methods are invoked only as callbacks handed to AudioManager.Enqueue
            // below. They forward a fixed command string to bennyBarnGame.
            bennyBarnGame.Presentation("TUTORIAL");
        }

        private void PresentationHandTutorial()
        {
            // Passed with the "SECOND" tutorial clip.
            bennyBarnGame.Presentation("HAND_TUTORIAL");
        }

        private void GameplayTimeout1()
        {
            // Both LevelTransition branches use this callback, so each transition ends by sending
            // "TIMEOUT1" to Gameplay.
            bennyBarnGame.Gameplay("TIMEOUT1");
        }

        private void GameplayStartGame()
        {
            // Ends both opening TimeoutPrompt sequences and the "FIRST" path, handing control to
            // Gameplay with "START_GAME".
            bennyBarnGame.Gameplay("START_GAME");
        }

        // --------------------------------------------------------
        // Audios

        public void Tutorial(string whatToPlay)
        {
            // Drops anything still queued and stops current voice, so the tutorial line does not
            // wait behind or overlap an earlier prompt.
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);

            if (whatToPlay == "FIRST")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                // A 0.5f entry with no clip leads the line, and the line's callback is what moves
                // bennyBarnGame on to the tutorial presentation.
                AudioManager.Enqueue("GBW_WH_04", SoundType.VO, 1f, PresentationTutorial);
            }
            else if (whatToPlay == "SECOND")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                // The clip name gets "_ALT" on a random roll, and the hand tutorial callback rides
                // on it.
                AudioManager.Enqueue("GBW_WH_05" + (Utilities.RandomBool() ? "_ALT" : string.Empty), SoundType.VO, 1f, PresentationHandTutorial);
            }

            // Runs for any input. With an unrecognised whatToPlay, the queue is empty because of
            // the clear above.
            AudioManager.PlayQueuedSounds();
        }

        public void LevelTransition(string whatToPlay)
        {
            // Unlike the other sequences, this one neither clears the queue nor stops voice, so
            // its entries go after anything already queued.
            if (whatToPlay == "TYPE1")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_190", SoundType.VO, 1f, GameplayTimeout1);
            }
            else if (whatToPlay == "TYPE2")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_191", SoundType.VO, 1f, GameplayTimeout1);
            }

            AudioManager.PlayQueuedSounds();
        }

        public void TimeoutPrompt(string whatToPlay)
        {
            // Every prompt variant begins from an empty queue with no voice playing.
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);

            // Announces one or both families, then a closing clip with the START_GAME callback.
            // Both family names are enqueued even when the second is empty.
            if (whatToPlay == "FIRST")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue(wordFamilyName, SoundType.VO);
                AudioManager.Enqueue(wordFamilyName2, SoundType.VO);

                // GBW_WH_33 closes a single-family prompt and GBW_WH_65 a two-family one. For
                // ["AT"] the sequence is 0.5f, GBW_WH_21, the empty second name, then GBW_WH_33.
                if (wordFamilyName2 == string.Empty)
                    AudioManager.Enqueue("GBW_WH_33", SoundType.VO, 1f, GameplayStartGame);
                else
                    AudioManager.Enqueue("GBW_WH_65", SoundType.VO, 1f, GameplayStartGame);
            }
            else if (whatToPlay == "FIRST_2")
            {
                // Single-family variant that also enqueues the spelling clip. With "AD" selected,
                // that clip name is empty.
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue(wordFamilyName, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_198", SoundType.VO);
                AudioManager.Enqueue(wordSpellName, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_33", SoundType.VO, 1f, GameplayStartGame);
            }
            else if (whatToPlay == "SECOND_TYPE1")
            {
                // The SECOND_TYPE1 to SECOND_TYPE9 variants each queue one fixed reminder clip,
                // with no callback, so they do not advance gameplay.
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_08", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE2")
            {
                // The only variant queued with no 0.5f lead entry.
                AudioManager.Enqueue("GBW_WH_09", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE3")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_10", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE4")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_11", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE5")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_12", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE6")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                // A random roll picks the plain or "_ALT" clip.
                AudioManager.Enqueue("GBW_WH_13" + (Utilities.RandomBool() ? "_ALT" : string.Empty), SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE7")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_14", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE8")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_15", SoundType.VO);
            }
            else if (whatToPlay == "SECOND_TYPE9")
            {
                AudioManager.Enqueue(0.5f, SoundType.VO);
                AudioManager.Enqueue("GBW_WH_16", SoundType.VO);
            }

            // Starts whatever the chosen branch queued. An unknown whatToPlay plays nothing, but
            // the earlier stop and clear still take effect.
            AudioManager.PlayQueuedSounds();
        }

        /// <summary>
        /// "FIRST" replays the family announcement; "ROLLPIG" maps to SECOND_TYPE1. Any other value
        /// picks Unity's integer Random.Range(2, 10), which excludes the top, giving 2 to 9, so
        /// every result hits an existing SECOND_TYPE branch. For example, 7 gives "SECOND_TYPE7".
        /// </summary>
        public void GameExplanation(string whatToPlay)
        {
            if (whatToPlay == "FIRST")
            {
                // Clears the queue but, unlike TimeoutPrompt, does not stop voice already playing.
                AudioManager.StopAndClearQueue();
                AudioManager.Enqueue(wordFamilyName, SoundType.VO);
                AudioManager.Enqueue(wordFamilyName2, SoundType.VO);
                // Same closing choice as TimeoutPrompt "FIRST", but with no 0.5f lead and no
                // START_GAME callback, so replaying the explanation does not restart gameplay.
                AudioManager.Enqueue(wordFamilyName2 == string.Empty ? "GBW_WH_33" : "GBW_WH_65", SoundType.VO);
                AudioManager.PlayQueuedSounds();
            }
            else if (whatToPlay == "ROLLPIG")
                TimeoutPrompt("SECOND_TYPE1");
            else
                TimeoutPrompt("SECOND_TYPE" + Random.Range(2, 10));
        }

        public void Encourage()
        {
            // The integer Random.Range(0, 7) returns 0 to 6, so result starts in 174 to 180.
            int result = Random.Range(0, 7) + 174;

            // Shifting 175 to 177 and 176 to 178 means clips 175 and 176 never play. The odds
            // become 174 at 1/7, 177 at 2/7, 178 at 2/7, 179 at 1/7 and 180 at 1/7. For example, a
            // roll of 2 gives 176, then 178.
            if (result == 175 || result == 176)
                result += 2;

            // Played directly rather than queued, after clearing the queue and stopping voice, so
            // the encouragement cuts off any pending prompt.
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.Play("GBW_WH_" + result, SoundType.VO);
        }

        /// <summary>
        /// Chooses a wrong-answer line by stage. Clearing and stopping first replaces any prompt in
        /// progress.
        /// </summary>
        public void WrongAnswer(string whatToPlay)
        {
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);

            if (whatToPlay == "FIRST")
                AudioManager.Enqueue("GBW_WH_67", SoundType.VO);
            else if (whatToPlay == "SECOND")
                AudioManager.Enqueue("GBW_WH_68" + (Utilities.RandomBool() ? "_ALT" : string.Empty), SoundType.VO);
            else if (whatToPlay == "THIRD_TYPE1")
                AudioManager.Enqueue("GBW_WH_69", SoundType.VO);
            else if (whatToPlay == "THIRD_TYPE2")
            {
                // THIRD_TYPE2 queues two clips back to back.
                AudioManager.Enqueue("GBW_WH_70", SoundType.VO);
                AudioManager.Enqueue("GBW_WH_70a", SoundType.VO);
            }
            else if (whatToPlay == "THIRD_TYPE3")
            {
                // The first THIRD_TYPE3 call plays GBW_WH_217, the next GBW_WH_218, and so on,
                // alternating.
                if (wrongAnswerType3Choice == 0)
                {
                    wrongAnswerType3Choice = 1;
                    AudioManager.Enqueue("GBW_WH_217", SoundType.VO);
                }
                else
                {
                    wrongAnswerType3Choice = 0;
                    AudioManager.Enqueue("GBW_WH_218", SoundType.VO);
                }
            }

            AudioManager.PlayQueuedSounds();
        }

        /// <summary>
        /// Appends to the queue without clearing it or stopping voice, so the closing lines follow
        /// whatever is already queued.
        /// </summary>
        public void Thank()
        {
            AudioManager.Enqueue("GBW_WH_181", SoundType.VO);

            // Chooses the closing line by whether SetWords stored a second family.
            if (wordFamilyName2 == string.Empty)
                AudioManager.Enqueue("GBW_WH_214", SoundType.VO);
            else
                AudioManager.Enqueue("GBW_WH_215", SoundType.VO);

            AudioManager.PlayQueuedSounds();
        }

        /// <summary>
        /// Stops coroutines running on this component, then empties the audio queue and silences
        /// voice. Word clips played as SFX are not covered by the voice stop.
        /// </summary>
        public void Clear()
        {
            StopAllCoroutines();
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
        }
    }
}
