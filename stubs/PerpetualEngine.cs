// Stand-in for the PerpetualEngine storage and timer libraries, which no registry serves: written
// from the app's calls. SimpleStorage keeps its values as JSON in the shared preferences of the group's
// name; JsonPersistingList keeps a list in such a group; SimpleTimer repeats an action on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Newtonsoft.Json;

namespace PerpetualEngine
{
	public class SimpleTimer
	{
		Host.Item next;

		public static SimpleTimer Create() => new SimpleTimer();

		/// <summary>Runs the action every interval on the main thread (the first time at once when immediately), until Clear.</summary>
		public void Repeat(TimeSpan interval, Action action, bool immediately)
		{
			Clear();
			Action tick = null;
			tick = () =>
			{
				next = Host.Current.Post(tick, interval.TotalMilliseconds);
				action();
			};
			next = Host.Current.Post(tick, immediately ? 0 : interval.TotalMilliseconds);
		}

		public void Clear()
		{
			if (next != null)
				next.Cancelled = true;
			next = null;
		}
	}

	/// <summary>Stand-in for the library's resource class that the app's Resource class assigns to.</summary>
	public class Resource
	{
		public class String
		{
			public static int library_name;
		}
	}
}

namespace PerpetualEngine.Storage
{
	public interface IIdentifiable
	{
		string Id { get; set; }
	}

	public class SimpleStorage
	{
		readonly string group;

		SimpleStorage(string group)
		{
			this.group = group;
		}

		public static SimpleStorage EditGroup(string groupName) => new SimpleStorage(groupName);

		internal ISharedPreferences Preferences => Application.Context.GetSharedPreferences(group, FileCreationMode.Private);

		public string Get(string key) => Get<string>(key, null);
		public T Get<T>(string key) => Get(key, default(T));

		public T Get<T>(string key, T defaultValue)
		{
			var json = Preferences.GetString(key, null);
			return json == null ? defaultValue : JsonConvert.DeserializeObject<T>(json);
		}

		public void Put<T>(string key, T value) => Preferences.Edit().PutString(key, JsonConvert.SerializeObject(value)).Commit();
	}

	/// <summary>A list kept in the storage group of its name, saved on every change; read again when the app starts anew.</summary>
	public class JsonPersistingList<T> : IEnumerable<T> where T : IIdentifiable
	{
		readonly SimpleStorage storage;
		ISharedPreferences loadedFrom;
		List<T> items;

		public JsonPersistingList(string key)
		{
			storage = SimpleStorage.EditGroup(key);
		}

		List<T> Items
		{
			get
			{
				if (loadedFrom != storage.Preferences)
				{
					loadedFrom = storage.Preferences;
					items = storage.Get("items", new List<T>());
				}
				return items;
			}
		}

		public int Count => Items.Count;

		public void Add(T item)
		{
			Items.Add(item);
			Save();
		}

		/// <summary>Saves the changes made to the item with this id.</summary>
		public void Update(string id)
		{
			if (Items.Exists(i => i.Id == id))
				Save();
		}

		public void Remove(string id)
		{
			Items.RemoveAll(i => i.Id == id);
			Save();
		}

		public void Clear()
		{
			Items.Clear();
			Save();
		}

		void Save() => storage.Put("items", items);

		public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
