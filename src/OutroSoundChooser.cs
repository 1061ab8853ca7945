/*
 * Chooses an outro clip from counts of Dispatcher messages seen since the last reset. Start zeroes
 * every filter, groups the filters by message type and registers one handler per type. Each
 * dispatched message then raises the count of every filter that waits on it. PlaySound scores
 * entries through Utils.RoulletteSelection, giving 1 to fulfilled entries and -1 to the rest. It
 * stops the current clips and plays the chosen entry; a null choice plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutroSoundChooser : MonoBehaviour {
	public SoundEntry[] entries;

	[System.Serializable]
	public class Filter {
		public Dispatcher.Messages message;
		public int required;
		public int current;
		public bool requireLessThan;

		/// <summary>
		/// With required 3, counts of 3 or more pass. With requireLessThan set, only counts 0 to 2
		/// pass.
		/// </summary>
		public bool Fulfilled {
			get {
				if (requireLessThan) {
					return current < required;
				}
				else { 
					return current >= required;
				}
			}
		}
	}

	[System.Serializable]
	public class SoundEntry {
		public AudioClip clip;
		public Filter[] filters;
		public bool andFilters;

		public bool Fulfilled {
			get {
				// An entry with no filters always qualifies. Otherwise andFilters chooses between
				// requiring all filters and requiring any one of them.
				if (filters.Length <= 0) { return true; }

				if (andFilters) {
					foreach(Filter f in filters) {
						if (!f.Fulfilled) {
							return false;
						}
					}

					return true;
				}
				else {
					foreach(Filter f in filters) {
						if (f.Fulfilled) {
					   		return true;
						}
					}

					return false;
				}
			}
		}
	}

	Dictionary<Dispatcher.Messages, List<Filter>> _messageMapper;

	void Start() {
		ResetFilters();

		_messageMapper = new Dictionary<Dispatcher.Messages, List<Filter>>();
		for(int i = 0; i < entries.Length; i++) {
			for(int j = 0; j < entries[i].filters.Length; j++) {
				Filter f = entries[i].filters[j];
				if (!_messageMapper.ContainsKey(f.message)) {
					_messageMapper[f.message] = new List<Filter>();
					// Registered only when a message type first appears, so each type has one
					// handler.
					Dispatcher.RecordMessageHandler(f.message, ProcessMessage);
				}

				_messageMapper[f.message].Add(f);
			}
		}
	}

	/// <summary>
	/// Unregisters every handler. Start does not run again, so re-enabling the component leaves the
	/// counts without updates.
	/// </summary>
	void OnDisable() {
		if (_messageMapper != null) {
			foreach(Dispatcher.Messages messageType in _messageMapper.Keys) {
				Dispatcher.EraseMessageHandler(messageType, ProcessMessage);
			}
		}
	}

	public void ProcessMessage(Dispatcher.Messages msgType, object data) {
		if (!_messageMapper.ContainsKey(msgType)) { return; } 

		var filters = _messageMapper[msgType];
		for(int i = 0; i<filters.Count; i++) {
			filters[i].current++;
		}
	}

	public void ResetFilters() {
		for(int i = 0; i<entries.Length; i++) {
			for(int j = 0; j<entries[i].filters.Length; j++) {
				entries[i].filters[j].current = 0;
			}
		}
	}

	public void PlaySound() {
		var entry = Utils.RoulletteSelection<SoundEntry>(entries, (e) => { return e.Fulfilled ? 1f : -1f; } );
		if (entry == null) { return; }

		Audio.Instance.StopAllClips(1);
		Audio.Instance.PlayClip(entry.clip, 1, 1f);
	}
}
