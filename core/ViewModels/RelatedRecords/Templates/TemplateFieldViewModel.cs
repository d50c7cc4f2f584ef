using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Image;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates.Contact;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates
{
    /// <summary>A template field as a row of a record dialog: its name, its value as typed, and the rule it must meet.</summary>
    public abstract class TemplateFieldViewModel : MvxNotifyPropertyChanged
    {
        private string _value;

        public TemplateField Field { get; private set; }

        public string Name => Field.Required ? Field.Name + " *" : Field.Name;

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        /// <summary>The choices, one a line, for the option fields.</summary>
        public string OptionsText => string.Join(" / ", Field.Options);

        /// <summary>Why the value cannot be saved; null when it can.</summary>
        public virtual string Error()
        {
            if (string.IsNullOrWhiteSpace(Value))
                return Field.Required ? Field.Name + " is required" : null;
            if (Field.Options.Count > 0 && !Field.Options.Contains(Value.Trim()))
                return Field.Name + " must be one of " + OptionsText;
            return null;
        }

        /// <summary>The row for a template field, of the type its kind names.</summary>
        public static TemplateFieldViewModel Create(TemplateField field, string value)
        {
            TemplateFieldViewModel row = field.Kind switch
            {
                "Date" => new DateTemplateFieldViewModel(),
                "TitleFreeText" => new TitleFreeTextTemplateFieldViewModel(),
                "TitleFixedOptions" => new TitleFixedOptionsTemplateFieldViewModel(),
                "Photo" => new PhotoTemplateFieldViewModel(),
                "FixedOptions" => new FixedOptionsTemplateFieldViewModel(),
                "ItemList" => new ItemListTemplateFieldViewModel(),
                "RelatedRecordList" => new RelatedRecordListTemplateViewModel(),
                "CompositeDualText" => new CompositeDualTextTemplateFieldViewModel(),
                _ => new TextTemplateFieldViewModel()
            };
            row.Field = field;
            row._value = value;
            return row;
        }

        /// <summary>The first field error, or null when all of them can be saved.</summary>
        public static string FirstError(IEnumerable<TemplateFieldViewModel> fields) => fields.Select(f => f.Error()).FirstOrDefault(e => e != null);
    }

    public class DateTemplateFieldViewModel : TemplateFieldViewModel
    {
        public override string Error()
        {
            if (!string.IsNullOrWhiteSpace(Value) && !DateTime.TryParseExact(Value.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                return Field.Name + " must be a date as yyyy-mm-dd";
            return base.Error();
        }
    }

    public class TitleFreeTextTemplateFieldViewModel : TemplateFieldViewModel
    {
    }

    public class TitleFixedOptionsTemplateFieldViewModel : TemplateFieldViewModel
    {
    }

    public class TextTemplateFieldViewModel : TemplateFieldViewModel
    {
    }

    public class FixedOptionsTemplateFieldViewModel : TemplateFieldViewModel
    {
    }

    /// <summary>Items picked from the template's options, comma separated.</summary>
    public class ItemListTemplateFieldViewModel : TemplateFieldViewModel
    {
        public override string Error()
        {
            var wrong = (Value ?? "").Split(',').Select(i => i.Trim()).FirstOrDefault(i => i.Length > 0 && Field.Options.Count > 0 && !Field.Options.Contains(i));
            return wrong != null ? Field.Name + " has no item " + wrong : string.IsNullOrWhiteSpace(Value) && Field.Required ? Field.Name + " is required" : null;
        }
    }

    /// <summary>Titles of other records, comma separated, as the item list.</summary>
    public class RelatedRecordListTemplateViewModel : ItemListTemplateFieldViewModel
    {
    }

    /// <summary>A photo file, its annotation and the gallery of the record's photos.</summary>
    public class PhotoTemplateFieldViewModel : TemplateFieldViewModel
    {
        private string _annotation;

        public string Annotation
        {
            get => _annotation;
            set => SetProperty(ref _annotation, value);
        }

        /// <summary>Set by the dialog that holds the row: opens the annotate screen or the gallery for it.</summary>
        public IMvxCommand AnnotateCommand { get; set; }

        public IMvxCommand ViewPhotosCommand { get; set; }

        /// <summary>The screen the row is on, which a phone shows again once the photo is annotated.</summary>
        public IMvxViewModel Holder { get; set; }

        /// <summary>Takes the photo with the camera, readied for upload as a question's photo is.</summary>
        public IMvxCommand TakePhotoCommand => new MvxAsyncCommand(async () =>
        {
            var photo = await Xamarin.Essentials.MediaPicker.CapturePhotoAsync();
            if (photo != null)
                Value = await PhotoProcessor.Process(photo.FullPath,
                    Path.Combine(Mvx.IoCProvider.Resolve<LocalStore>().Folder, "photos", Field.Name.Replace(' ', '-') + "-" + DateTime.Now.Ticks + ".jpg"));
        });

        /// <summary>Shows the photo file again after it was annotated.</summary>
        public void RefreshSource() => RaisePropertyChanged(nameof(Value));
    }
}
