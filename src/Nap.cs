/*
 * Serializable nap record: start time, length and a random GUID id, with End derived from them.
 */
using System;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid {

	[Serializable]
	internal class Nap : IIdentifiable {

		public DateTime Start;
		public TimeSpan Duration;
		public string Id {
			get;
			set;
		}

		public Nap(DateTime start, TimeSpan duration) {
			Start = start;
			Duration = duration;
			Id = Guid.NewGuid().ToString();
		}

		public DateTime End {
			get {
				// Added in UTC, so a daylight-saving change during the nap still yields the true
				// local end.
				return Start.ToUniversalTime().Add(Duration).ToLocalTime();
			}
		}

	}
}
