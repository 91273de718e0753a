namespace SolmeRel.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolmeRel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на О программе 	.
        /// </summary>
        internal static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес: .
        /// </summary>
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аудио.
        /// </summary>
        internal static string AUDIO {
            get {
                return ResourceManager.GetString("AUDIO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать аудиопоток.
        /// </summary>
        internal static string ChooseAudioStream {
            get {
                return ResourceManager.GetString("ChooseAudioStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать программу.
        /// </summary>
        internal static string ChooseProgram {
            get {
                return ResourceManager.GetString("ChooseProgram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связаться с нами.
        /// </summary>
        internal static string ContactUs {
            get {
                return ResourceManager.GetString("ContactUs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DKey: .
        /// </summary>
        internal static string DKey {
            get {
                return ResourceManager.GetString("DKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите адрес: .
        /// </summary>
        internal static string EnterAddress {
            get {
                return ResourceManager.GetString("EnterAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите имя: .
        /// </summary>
        internal static string EnterName {
            get {
                return ResourceManager.GetString("EnterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспортировать плейлист.
        /// </summary>
        internal static string ExportPlaylist {
            get {
                return ResourceManager.GetString("ExportPlaylist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При экспортировании плейлиста произошла ошибка.
        /// </summary>
        internal static string ExportPlaylistError {
            get {
                return ResourceManager.GetString("ExportPlaylistError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обратная связь.
        /// </summary>
        internal static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Формат:.
        /// </summary>
        internal static string Format {
            get {
                return ResourceManager.GetString("Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - добавить элемент в плейлист.
        /// </summary>
        internal static string Help_AddPlaylistItemButton {
            get {
                return ResourceManager.GetString("Help_AddPlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - выбрать аудиопоток.
        /// </summary>
        internal static string Help_AudioStreamSelectionButton {
            get {
                return ResourceManager.GetString("Help_AudioStreamSelectionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - переключатель автоперезагрузки.
        /// </summary>
        internal static string Help_AutoReloadToggle {
            get {
                return ResourceManager.GetString("Help_AutoReloadToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - выбрать программу.
        /// </summary>
        internal static string Help_ChannelSelectionButton {
            get {
                return ResourceManager.GetString("Help_ChannelSelectionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - удалить элемент из плейлиста.
        /// </summary>
        internal static string Help_DeletePlaylistItemButton {
            get {
                return ResourceManager.GetString("Help_DeletePlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - изменить элемент в плейлисте.
        /// </summary>
        internal static string Help_EditPlaylistItemButton {
            get {
                return ResourceManager.GetString("Help_EditPlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - изменить выходной формат видео.
        /// </summary>
        internal static string Help_FormatDropdown {
            get {
                return ResourceManager.GetString("Help_FormatDropdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - открыть графическую панель.
        /// </summary>
        internal static string Help_GraphButton {
            get {
                return ResourceManager.GetString("Help_GraphButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - открыть панель сведений.
        /// </summary>
        internal static string Help_InfoButton {
            get {
                return ResourceManager.GetString("Help_InfoButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - панель мультимедиа.
        /// </summary>
        internal static string Help_IntercontrolPanel {
            get {
                return ResourceManager.GetString("Help_IntercontrolPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - переключатель медиаэлементов.
        /// </summary>
        internal static string Help_IntercontrolToggle {
            get {
                return ResourceManager.GetString("Help_IntercontrolToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - выбрать тему приложения.
        /// </summary>
        internal static string Help_InterfaceDropdown {
            get {
                return ResourceManager.GetString("Help_InterfaceDropdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - загрузить плейлист.
        /// </summary>
        internal static string Help_LoadPlaylistButton {
            get {
                return ResourceManager.GetString("Help_LoadPlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - переключатель отключения звука.
        /// </summary>
        internal static string Help_MuteToggle {
            get {
                return ResourceManager.GetString("Help_MuteToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - переключатель режима без буферизации.
        /// </summary>
        internal static string Help_NoBufferModeToggle {
            get {
                return ResourceManager.GetString("Help_NoBufferModeToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - кнопка воспроизведения.
        /// </summary>
        internal static string Help_PlayButton {
            get {
                return ResourceManager.GetString("Help_PlayButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - кнопка плейлиста.
        /// </summary>
        internal static string Help_PlaylistButton {
            get {
                return ResourceManager.GetString("Help_PlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - панель плейлиста.
        /// </summary>
        internal static string Help_PlaylistPanel {
            get {
                return ResourceManager.GetString("Help_PlaylistPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - сохранить плейлист.
        /// </summary>
        internal static string Help_SavePlaylistButton {
            get {
                return ResourceManager.GetString("Help_SavePlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - сделать скриншот.
        /// </summary>
        internal static string Help_ScreenshotButton {
            get {
                return ResourceManager.GetString("Help_ScreenshotButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - кнопка остановки.
        /// </summary>
        internal static string Help_StopButton {
            get {
                return ResourceManager.GetString("Help_StopButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - переключатель верхнего окна.
        /// </summary>
        internal static string Help_TopmostToggle {
            get {
                return ResourceManager.GetString("Help_TopmostToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание - адрес потока.
        /// </summary>
        internal static string Help_URLField {
            get {
                return ResourceManager.GetString("Help_URLField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить элемент в плейлист.
        /// </summary>
        internal static string HelpDialog_AddPlaylistItemButton {
            get {
                return ResourceManager.GetString("HelpDialog_AddPlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать аудиопоток.
        /// </summary>
        internal static string HelpDialog_AudioStreamSelectionButton {
            get {
                return ResourceManager.GetString("HelpDialog_AudioStreamSelectionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить автоперезагрузку.
        /// </summary>
        internal static string HelpDialog_AutoReloadToggle {
            get {
                return ResourceManager.GetString("HelpDialog_AutoReloadToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать программу.
        /// </summary>
        internal static string HelpDialog_ChannelSelectionButton {
            get {
                return ResourceManager.GetString("HelpDialog_ChannelSelectionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить элемент в плейлисте.
        /// </summary>
        internal static string HelpDialog_EditPlaylistItemButton {
            get {
                return ResourceManager.GetString("HelpDialog_EditPlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить выходной формат видео.
        /// </summary>
        internal static string HelpDialog_FormatDropdown {
            get {
                return ResourceManager.GetString("HelpDialog_FormatDropdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть графическую панель.
        /// </summary>
        internal static string HelpDialog_GraphButton {
            get {
                return ResourceManager.GetString("HelpDialog_GraphButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть панель сведений.
        /// </summary>
        internal static string HelpDialog_InfoButton {
            get {
                return ResourceManager.GetString("HelpDialog_InfoButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Панель мультимедиа.
        /// </summary>
        internal static string HelpDialog_IntercontrolPanel {
            get {
                return ResourceManager.GetString("HelpDialog_IntercontrolPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить медиаэлементы.
        /// </summary>
        internal static string HelpDialog_IntercontrolToggle {
            get {
                return ResourceManager.GetString("HelpDialog_IntercontrolToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать тему приложения.
        /// </summary>
        internal static string HelpDialog_InterfaceDropdown {
            get {
                return ResourceManager.GetString("HelpDialog_InterfaceDropdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Привет!
        ///Мы с этого года будем продвигать идею простого и единого интерфейса управления мультимедиа в ближайших приложениях - SolmeRel!&lt;LineBreak /&gt;
        ///Вы можете отслеживать панели и кнопки, при помощи которых сможете управлять данным приложением, а также при помощи мыши отслеживать внутренние заметки для отслеживаемых панелей и кнопок.&lt;LineBreak /&gt;
        ///Отслеживание можно будет выключить в любой момент!&lt;LineBreak /&gt;
        ///&lt;LineBreak /&gt;
        ///Проект с открытым кодом, что является актуальным на данный момент.&lt;LineBreak /&gt;
        ///Мы v приложении обязательно уделим внимание информационной безопасности, что дает о.
        /// </summary>
        internal static string HelpDialog_Introduction {
            get {
                return ResourceManager.GetString("HelpDialog_Introduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить плейлист.
        /// </summary>
        internal static string HelpDialog_LoadPlaylistButton {
            get {
                return ResourceManager.GetString("HelpDialog_LoadPlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основные функции приложения.
        /// </summary>
        internal static string HelpDialog_MainFunctions {
            get {
                return ResourceManager.GetString("HelpDialog_MainFunctions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отслеживание вызвано по кнопке, а также автоматически при первом запуске приложения. Выключить отслеживание можно в любой момент и включить, если будет возможность.
        /// </summary>
        internal static string HelpDialog_ModeAdvice {
            get {
                return ResourceManager.GetString("HelpDialog_ModeAdvice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить отключение звука.
        /// </summary>
        internal static string HelpDialog_MuteToggle {
            get {
                return ResourceManager.GetString("HelpDialog_MuteToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить режим без буферизации.
        /// </summary>
        internal static string HelpDialog_NoBufferModeToggle {
            get {
                return ResourceManager.GetString("HelpDialog_NoBufferModeToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка воспроизведения/паузы.
        /// </summary>
        internal static string HelpDialog_PlayButton {
            get {
                return ResourceManager.GetString("HelpDialog_PlayButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка плейлиста.
        /// </summary>
        internal static string HelpDialog_PlaylistButton {
            get {
                return ResourceManager.GetString("HelpDialog_PlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Панель плейлиста.
        /// </summary>
        internal static string HelpDialog_PlaylistPanel {
            get {
                return ResourceManager.GetString("HelpDialog_PlaylistPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить плейлист.
        /// </summary>
        internal static string HelpDialog_SavePlaylistButton {
            get {
                return ResourceManager.GetString("HelpDialog_SavePlaylistButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сделать скриншот.
        /// </summary>
        internal static string HelpDialog_ScreenshotButton {
            get {
                return ResourceManager.GetString("HelpDialog_ScreenshotButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кнопка остановки.
        /// </summary>
        internal static string HelpDialog_StopButton {
            get {
                return ResourceManager.GetString("HelpDialog_StopButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключить верхнее окно.
        /// </summary>
        internal static string HelpDialog_TopmostToggle {
            get {
                return ResourceManager.GetString("HelpDialog_TopmostToggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес потока.
        /// </summary>
        internal static string HelpDialog_URLField {
            get {
                return ResourceManager.GetString("HelpDialog_URLField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить элемент из плейлиста.
        /// </summary>
        internal static string HelpDoalog_DeletePlaylistItemButton {
            get {
                return ResourceManager.GetString("HelpDoalog_DeletePlaylistItemButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помоги мне.
        /// </summary>
        internal static string HelpMode {
            get {
                return ResourceManager.GetString("HelpMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Импортировать плейлист.
        /// </summary>
        internal static string ImportPlaylist {
            get {
                return ResourceManager.GetString("ImportPlaylist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При импортировании плейлиста произошла ошибка.
        /// </summary>
        internal static string ImportPlaylistError {
            get {
                return ResourceManager.GetString("ImportPlaylistError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Интерфейс.
        /// </summary>
        internal static string Interface {
            get {
                return ResourceManager.GetString("Interface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ссылка не является ссылкой на поток.
        /// </summary>
        internal static string InvalidUrl {
            get {
                return ResourceManager.GetString("InvalidUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Язык.
        /// </summary>
        internal static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Макет.
        /// </summary>
        internal static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название: .
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наши контакты.
        /// </summary>
        internal static string OurContacts {
            get {
                return ResourceManager.GetString("OurContacts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элемент плейлиста.
        /// </summary>
        internal static string PlayListItem {
            get {
                return ResourceManager.GetString("PlayListItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разработчик: .
        /// </summary>
        internal static string Site {
            get {
                return ResourceManager.GetString("Site", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер:.
        /// </summary>
        internal static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес потока.
        /// </summary>
        internal static string StreamAddress {
            get {
                return ResourceManager.GetString("StreamAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Телефон: .
        /// </summary>
        internal static string Tel {
            get {
                return ResourceManager.GetString("Tel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тема:.
        /// </summary>
        internal static string Theme {
            get {
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия: .
        /// </summary>
        internal static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видео.
        /// </summary>
        internal static string VIDEO {
            get {
                return ResourceManager.GetString("VIDEO", resourceCulture);
            }
        }
    }
}
