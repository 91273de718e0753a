/*
 * A playlist entry with an observable name and a GUID string id. Its media-data object is created
 * once with the shared user agent, and Url reads and writes that object's Address with change
 * notices.
 */
using System;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;


namespace SolmeRel.Models
{
    public partial class PriroVikListItem : ObservableObject
    {
        private readonly Unosquare.FFME.MediaData data = new(Configuration.UserAgent);

        [ObservableProperty]
        private string name;

        public Unosquare.FFME.MediaData Data
        {
            get => this.data;
            set
            {
                // The readonly instance is kept and the value is written into it, so Url must be
                // announced as changed.
                this.data.Overwrite(value);
                OnPropertyChanged(nameof(Url));
            }
        }

        [JsonIgnore]
        public string Url
        {
            get => Data.Address;
            set => SetProperty(ref Data.Address, value, nameof(Url));
        }
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }
}
