/*
 * Holds the user's stream address, format and network interface choices. Play builds a MediaData
 * from them and passes it to the root view model. The other commands flip settings on the shared
 * MediaManager or on the root window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolmeRel.Inputs;
using Unosquare.FFME;

namespace SolmeRel.ViewModels;
/// <summary>
/// 控制面板视图模型
/// </summary>
public sealed partial class ControlPanelViewModel : AttachedViewModel
{
	/// <summary>
	/// 默认流地址
	/// </summary>
	public const string DefaultStreamAddress = "http://203.0.113.4:5544/1";

	/// <summary>
	/// 是否启用网络接口
	/// </summary>
	[ObservableProperty]
	public partial bool IsNetworkInterfaceEnabled { get; set; }

	/// <summary>
	/// 視頻格式
	/// </summary>
	[ObservableProperty]
	public partial string? SelectedFormat { get; set; }

	/// <summary>
	/// 网络接口
	/// </summary>
	[ObservableProperty]
	public partial string? SelectedInterface { get; set; }

	/// <summary>
	/// 流（串流）地址
	/// </summary>
	[ObservableProperty]
	public partial string StreamAddress { get; set; } = DefaultStreamAddress;

	[RelayCommand]
	internal void Play()
	{
		// A blank or whitespace-only address is ignored, so nothing is opened.
		if (string.IsNullOrWhiteSpace(StreamAddress))
			return;

		// The interface is kept only when the format accepts a local address and the selection
		// doesn't contain "none". A null selection yields a null comparison, which is false, so
		// Interface becomes empty.
		var data = new MediaData
		{
			Address = StreamAddress.Trim(),
			Format = SelectedFormat ?? string.Empty,
			Interface = MediaData.HaveLocalAddress(SelectedFormat) && SelectedInterface?.IndexOf("none") < 0
				? SelectedInterface
				: string.Empty,
		};
		Root.Play(data);
	}

	[RelayCommand]
	internal static async void Stop() => await MediaManager.Close();

	[RelayCommand]
	internal static void ToggleMute() => UI(() => MediaManager.SelectedMedia.IsMuted = !MediaManager.SelectedMedia.IsMuted);

	[RelayCommand]
	internal static void ToggleUseNoBufferMode() => MediaManager.Instance.UseNoBufferMode = !MediaManager.Instance.UseNoBufferMode;

	[RelayCommand]
	internal static void ToggleAutoReload() => MediaManager.Instance.AutoReloadMedia = !MediaManager.Instance.AutoReloadMedia;

	[RelayCommand]
	internal void ClearAddressBox() => StreamAddress = string.Empty;

	[RelayCommand]
	internal void ToggleIsWindowTopmost() => Root.IsWindowTopmost = !Root.IsWindowTopmost;

	/// <summary>
	/// Recomputed on every SelectedFormat change: the interface picker is enabled only for SRT or
	/// UDP formats.
	/// </summary>
	public ControlPanelViewModel(RootViewModel root) : base(root)
		=> this.WhenChanged(() => IsNetworkInterfaceEnabled = MediaData.IsSRT(SelectedFormat) || MediaData.IsUDP(SelectedFormat), nameof(SelectedFormat));
}
