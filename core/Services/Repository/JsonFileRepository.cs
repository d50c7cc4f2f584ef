/*
 * Stores the photo settings as one JSON file, photo_settings.json, in the folder given to the
 * constructor or, by default, the platform's personal documents folder.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content;
using Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces;

namespace Zenvinex.Mobile.Fusion.Core.Services.Repository
{
	/// <summary>Keeps the settings as JSON files in the app's internal folder.</summary>
	public class JsonFileRepository : IRepository
	{
		private readonly string _folder;

		public JsonFileRepository() : this(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)) { }

		public JsonFileRepository(string folder)
		{
			_folder = folder;
		}

		private string PhotoSettingsPath => Path.Combine(_folder, "photo_settings.json");

		public PhotoSettings GetPhotoSettings()
		{
			// A missing file, or a file holding JSON null, yields default settings, so callers
			// never get null.
			if (!File.Exists(PhotoSettingsPath))
				return new PhotoSettings();
			return JsonConvert.DeserializeObject<PhotoSettings>(File.ReadAllText(PhotoSettingsPath)) ?? new PhotoSettings();
		}

		public void UpdatePhotoSettings(PhotoSettings photoSettings)
		{
			// Creates the folder first, because WriteAllText does not; a null settings object is
			// saved as defaults.
			Directory.CreateDirectory(_folder);
			File.WriteAllText(PhotoSettingsPath, JsonConvert.SerializeObject(photoSettings ?? new PhotoSettings()));
		}
	}
}
