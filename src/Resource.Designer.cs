#pragma warning disable 1591

namespace Ubersleep.Droid {
	
	
	/// <summary>
	///  A class containing all application resources.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		/// <summary>
		/// Updates the ID values to match those in the designer class.
		/// </summary>
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::Droid.Resource.String.library_name = global::Ubersleep.Droid.Resource.String.library_name;
			global::PerpetualEngine.Resource.String.library_name = global::Ubersleep.Droid.Resource.String.library_name;
		}
		
		public class Array {
			
			public const int snooze_challenge_entries = 2130771968;
			
			public const int snooze_challenge_entry_values = 2130771969;
			
			public const int wakeup_challenge_entries = 2130771970;
			
			public const int wakeup_challenge_entry_values = 2130771971;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Boolean {
			
			public const int ga_autoActivityTracking = 2130837504;
			
			public const int ga_reportUncaughtExceptions = 2130837505;
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
		
		public class Color {
			
			public const int backgroundClock = 2130903044;
			
			public const int backgroundDuration = 2130903045;
			
			public const int clock = 2130903040;
			
			public const int darkgray = 2130903041;
			
			public const int pastel_blue = 2130903046;
			
			public const int timer = 2130903042;
			
			public const int white = 2130903043;
			
			public const int white20 = 2130903047;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Dimension {
			
			public const int colon_margin_left_right = 2130968576;
			
			public const int countdown_area_margin_top = 2130968577;
			
			public const int countdown_margin_top_bottom = 2130968578;
			
			public const int font_size_large = 2130968579;
			
			public const int font_size_medium = 2130968580;
			
			public const int font_size_small = 2130968581;
			
			public const int font_size_xlarge = 2130968582;
			
			public const int history_margin_top = 2130968583;
			
			public const int history_view_height = 2130968584;
			
			public const int history_view_margin_top = 2130968585;
			
			public const int numpad_button_height = 2130968586;
			
			public const int numpad_button_margin_left_right = 2130968587;
			
			public const int numpad_button_margin_top_bottom = 2130968588;
			
			public const int numpad_margin_top = 2130968589;
			
			public const int sort_button_height = 2130968590;
			
			public const int timer_element_margin_left_right = 2130968591;
			
			public const int timer_row_button_height = 2130968592;
			
			public const int timer_row_margin_top = 2130968593;
			
			public const int title_margin_top = 2130968594;
			
			public const int wakeup_margin_top = 2130968595;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public class Drawable {
			
			public const int alarm_notification = 2131034112;
			
			public const int bell = 2131034116;
			
			public const int button = 2131034113;
			
			public const int icon = 2131034114;
			
			public const int numpadbutton = 2131034115;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			public const int ad = 2131099648;
			
			public const int alarm_area = 2131099649;
			
			public const int alternative = 2131099650;
			
			public const int btn_cancel = 2131099684;
			
			public const int btn_start = 2131099685;
			
			public const int btn_try_another_challenge = 2131099686;
			
			public const int btnSettings = 2131099687;
			
			public const int button_0 = 2131099651;
			
			public const int button_1 = 2131099652;
			
			public const int button_2 = 2131099653;
			
			public const int button_3 = 2131099654;
			
			public const int button_4 = 2131099655;
			
			public const int button_5 = 2131099656;
			
			public const int button_6 = 2131099657;
			
			public const int button_7 = 2131099658;
			
			public const int button_8 = 2131099659;
			
			public const int button_9 = 2131099660;
			
			public const int button_mode = 2131099661;
			
			public const int button_neg = 2131099662;
			
			public const int button_pos = 2131099663;
			
			public const int button_settings = 2131099664;
			
			public const int challenge = 2131099665;
			
			public const int content = 2131099688;
			
			public const int countdown = 2131099666;
			
			public const int countdown_area = 2131099667;
			
			public const int countdown_element_hours = 2131099668;
			
			public const int countdown_element_minutes = 2131099669;
			
			public const int countdown_element_seconds = 2131099670;
			
			public const int countdown_info_text = 2131099689;
			
			public const int countdownLayout = 2131099690;
			
			public const int history_area = 2131099671;
			
			public const int historyLayout = 2131099691;
			
			public const int main_container = 2131099672;
			
			public const int main_ui = 2131099692;
			
			public const int message = 2131099673;
			
			public const int mode_toggle = 2131099693;
			
			public const int number_pad = 2131099674;
			
			public const int numpadLayout = 2131099694;
			
			public const int snooze_area = 2131099675;
			
			public const int snoozeLayout = 2131099695;
			
			public const int timer = 2131099676;
			
			public const int timer_colon = 2131099677;
			
			public const int timer_element_hours = 2131099678;
			
			public const int timer_element_minutes = 2131099679;
			
			public const int timer_info = 2131099680;
			
			public const int timer_unit = 2131099696;
			
			public const int timer_value = 2131099697;
			
			public const int timerLayout = 2131099698;
			
			public const int title = 2131099681;
			
			public const int unitTextView = 2131099682;
			
			public const int valueTextView = 2131099683;
			
			public const int wakeupLayout = 2131099699;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Layout {
			
			public const int activity_main = 2131165196;
			
			public const int activity_wakeup = 2131165197;
			
			public const int Button = 2131165184;
			
			public const int Challenge = 2131165185;
			
			public const int Challenge_Layout = 2131165198;
			
			public const int Countdown = 2131165186;
			
			public const int History = 2131165187;
			
			public const int MainActivity = 2131165188;
			
			public const int Numpad = 2131165189;
			
			public const int Snooze = 2131165190;
			
			public const int TimerElement = 2131165191;
			
			public const int TimerRow = 2131165192;
			
			public const int Title = 2131165193;
			
			public const int WakeUp = 2131165194;
			
			public const int WakeUpActivity = 2131165195;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class String {
			
			public const int AlarmIsSet = 2131230720;
			
			public const int ga_trackingId = 2131230722;
			
			public const int library_name = 2131230723;
			
			public const int move_challenge_notification = 2131230724;
			
			public const int MoveChallengeIsActive = 2131230721;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			public const int Button = 2131296256;
			
			public const int NumPadButton = 2131296257;
			
			public const int NumPadNumberButton = 2131296258;
			
			public const int NumPadTextButton = 2131296259;
			
			public const int SortButton = 2131296260;
			
			public const int Theme_Ubersleep = 2131296261;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Xml {
			
			public const int settings = 2131361792;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
