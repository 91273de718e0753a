using CommunityToolkit.Mvvm.ComponentModel;
using SolmeRel.Inputs;
using SolmeRel.Models;
using System.Runtime.CompilerServices;
using Unosquare.FFME;

namespace SolmeRel.ViewModels;
/// <summary>
/// 播放列表对话框视图模型
/// </summary>
public sealed partial class PlayListDialogViewModel : ObservableObject
{
	/// <summary>
	/// 根视图模型
	/// </summary>
	/// <remarks>
	/// 该属性使用了方法建议内联，减少方法调用开销
	/// </remarks>
	public static RootViewModel? RootViewModel
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get => App.ViewModel;
	}

	/// <summary>
	/// 是否属于 UDP Tx 格式
	/// </summary>
	/// <remarks>
	/// 指示用户所输入的地址是否指向其他类型，则用户使用的是类似于组播地址<br/>
	/// 用户可直接指定端口<br/>
	/// 示例地址可以是 "239.8.8.8:53165"（包含端口号），"239.8.8.4"（不包含端口号）
	/// </remarks>
	public bool IsUdp => LocalData.IsUdp;

	/// <summary>
	/// 是否属于 SRT 格式
	/// </summary>
	public bool IsSrt => LocalData.IsSrt;

	/// <summary>
	/// 是否属于其他格式
	/// </summary>
	/// <remarks>
	/// 指示用户正在使用的传输协议类别，目前属于，RTMP，HLS 以及 RTSP，以及本地文件
	/// </remarks>
	public bool IsOther => LocalData.IsAsIs;

	/// <summary>
	/// 是否允许填写本地地址字段
	/// </summary>
	public bool HasLocalAddress => LocalData.HasLocalAddress;

	/// <summary>
	/// 是否允许设置更多参数
	/// </summary>
	public bool HasExtra => LocalData.HasExtra;

	#region OBSERVABLE PROPERTIES

	/// <summary>
	/// 对话框本地数据
	/// </summary>
	[ObservableProperty]
	public partial MediaData LocalData { get; set; } = new();

	/// <summary>
	/// 播放列表项名称
	/// </summary>
	[ObservableProperty]
	public partial string Name { get; set; }

	/// <summary>
	/// Choices for SRT stream mode
	/// </summary>
	[ObservableProperty]
	public partial IList<string> SrtModes { get; set; } = ["caller", "listener", "rendezvous",];

	/// <summary>
	/// 输入的地址
	/// </summary>
	public string Address
	{
		get => LocalData.Address;
		// Passing by ref requires these MediaData members to stay fields, because a property
		// cannot be passed by ref.
		set => SetProperty(ref LocalData.Address, value);
	}

	/// <summary>
	/// 网络接口
	/// </summary>
	public string Interface
	{
		get => LocalData.Interface;
		set => SetProperty(ref LocalData.Interface, value);
	}

	/// <summary>
	/// 映射媒体流格式
	/// </summary>
	public string Format
	{
		get => LocalData.Format;
		set
		{
			// The format flags read from LocalData, so they are re-raised only when the format
			// actually changes.
			if (SetProperty(ref LocalData.Format, value))
			{
				OnPropertyChanged(nameof(IsUdp));
				OnPropertyChanged(nameof(IsSrt));
				OnPropertyChanged(nameof(IsOther));
				OnPropertyChanged(nameof(HasLocalAddress));
			}
		}
	}

	/// <summary>
	/// Gets or sets SRT stream mode
	/// </summary>
	public string SrtMode
	{
		get => LocalData.SrtMode;
		set => SetProperty(ref LocalData.SrtMode, value);
	}

	/// <summary>
	/// Gets or sets SRT overhead bandwidth
	/// </summary>
	public string SrtMaxbw
	{
		get => LocalData.SrtMaxbw;
		set => SetProperty(ref LocalData.SrtMaxbw, value);
	}

	/// <summary>
	/// Gets or sets SRT latency in microseconds
	/// </summary>
	public string SrtLatency
	{
		get => LocalData.SrtLatency;
		set => SetProperty(ref LocalData.SrtLatency, value);
	}

	/// <summary>
	/// Gets or sets SRT stream ID
	/// </summary>
	public string SrtStreamId
	{
		get => LocalData.SrtStreamId;
		set => SetProperty(ref LocalData.SrtStreamId, value);
	}

	/// <summary>
	/// Gets or sets UDP datagram buffer size
	/// </summary>
	public string UdpBufferSize
	{
		get => LocalData.UdpBufferSize;
		set => SetProperty(ref LocalData.UdpBufferSize, value);
	}

	/// <summary>
	/// Gets or sets UDP FIFO buffer size
	/// </summary>
	public string UdpFifoSize
	{
		get => LocalData.UdpFifoSize;
		set => SetProperty(ref LocalData.UdpFifoSize, value);
	}

	#endregion

	/// <summary>
	/// Creates an empty instance
	/// </summary>
	public PlayListDialogViewModel()
	{
		// Without a root view model, Format and Interface keep MediaData's own defaults. Both
		// lists must be non-empty, as First() throws on an empty sequence.
		if (RootViewModel is not null)
		{
			// Set the default values for selected properties
			Format = RootViewModel.StreamFormats.First();
			Interface = RootViewModel.NetworkInterfaces.First();
		}

		// The first mode, "caller", is the default.
		SrtMode = SrtModes.First();
	}

	/// <summary>
	/// Extracts data from instance
	/// </summary>
	/// <param name="data"></param>
	/// <param name="name"></param>
	public PlayListDialogViewModel(MediaData data, string name) : this() => From(data, name);

	/// <summary>
	/// Extracts data from instance
	/// </summary>
	public PlayListDialogViewModel(PriroVikListItem item) : this() => From(item);

	/// <summary>
	/// Make a shallow copy from listitem
	/// </summary>
	/// <param name="listItem"></param>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public PlayListDialogViewModel From(PriroVikListItem listItem)
		=> From(listItem.Data, listItem.Name);

	/// <summary>
	/// Make a shallow copy from data
	/// </summary>
	/// <param name="data"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public PlayListDialogViewModel From(MediaData data, string name)
	{
		Name = name;

		// The dialog edits a copy, so the caller's object changes only when To writes it back.
		var copy = new MediaData();
		copy.Overwrite(data);

		// Null fields of the incoming data take the defaults set by the parameterless constructor,
		// which always runs first.
		copy.Format ??= LocalData.Format;
		copy.Interface ??= LocalData.Interface;
		copy.SrtMode ??= LocalData.SrtMode;

		LocalData = copy;

		return this;
	}

	/// <summary>
	/// Make a shallow copy to listItem
	/// </summary>
	/// <param name="listItem"></param>
	public void To(ref PriroVikListItem listItem)
	{
		listItem.Name = Name;
		listItem.Data.Overwrite(LocalData, false);

		// Raised under the method's name so listeners can tell when the data was written back.
		OnPropertyChanged(nameof(To));
	}

	/// <summary>
	/// Check the validation
	/// </summary>
	/// <exception cref="Exception"></exception>
	public void Validate()
	{
		// The address is checked first, so with both fields blank only the address message is
		// reported.
		if (string.IsNullOrWhiteSpace(Address))
			throw new Exception(LocalizationResourceManager.Current.GetValue("EnterAddress"));

		if (string.IsNullOrWhiteSpace(Name))
			throw new Exception(LocalizationResourceManager.Current.GetValue("EnterName"));
	}
}
