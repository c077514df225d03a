/*
 * Builds a single-speaker DialogueEvent from custom lines and registers it with the shared
 * dialogue data. Every main and repeat line is converted with the same one-element speaker list,
 * and the event keeps its own copy of that list.
 */
using System.Collections.Generic;
using InscryptionAPI.Dialogue;
using UnityEngine;
using DiskCardGame;

namespace TalkingCardUtility
{
    public static class DialogueEventGenerator
    {
        public static DialogueEvent GenerateEvent(string name, List<CustomLine> mainLines, List<List<CustomLine>> repeatLines, DialogueEvent.MaxRepeatsBehaviour afterMaxRepeats = DialogueEvent.MaxRepeatsBehaviour.RandomDefinedRepeat)
        {
            DialogueEvent e = new DialogueEvent();
            var speakers = new List<DialogueEvent.Speaker>
            {
                DialogueEvent.Speaker.Single,
            };

            e.id = name;
            e.mainLines = new DialogueEvent.LineSet(mainLines.ConvertAll(x => x.ToLine(speakers)));
            e.repeatLines = repeatLines.ConvertAll(x => new DialogueEvent.LineSet(x.ConvertAll(x2 => x2.ToLine(speakers))));
            e.maxRepeatsBehaviour = afterMaxRepeats;
            e.speakers = new List<DialogueEvent.Speaker>(speakers);
            // If the dialogue data or its event list is null, the event is not registered but is
            // still returned.
            DialogueDataUtil.Data?.events?.Add(e);
            return e;
        }
    }
}
