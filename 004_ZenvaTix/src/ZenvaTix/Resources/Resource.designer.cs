#pragma warning disable 1591

namespace ZenvaTix {
	
	
	/// <summary>Helper classes that expose any resources (images, layouts, views, strings, etc.) that this application has.</summary>
	public partial class Resource {

		public partial class Drawable {
			
			// aapt resource value: 2131230726
			public const int abc_ab_share_pack_mtrl_alpha = 2131230726;
			
			// aapt resource value: 2131230727
			public const int abc_action_bar_item_background_material = 2131230727;
			
			// aapt resource value: 2131230728
			public const int abc_btn_borderless_material = 2131230728;
			
			// aapt resource value: 2131230729
			public const int abc_btn_check_material = 2131230729;
			
			// aapt resource value: 2131230730
			public const int abc_btn_check_material_anim = 2131230730;
			
			// aapt resource value: 2131230731
			public const int abc_btn_check_to_on_mtrl_000 = 2131230731;
			
			// aapt resource value: 2131230732
			public const int abc_btn_check_to_on_mtrl_015 = 2131230732;
			
			// aapt resource value: 2131230733
			public const int abc_btn_colored_material = 2131230733;
			
			// aapt resource value: 2131230734
			public const int abc_btn_default_mtrl_shape = 2131230734;
			
			// aapt resource value: 2131230735
			public const int abc_btn_radio_material = 2131230735;
			
			// aapt resource value: 2131230736
			public const int abc_btn_radio_material_anim = 2131230736;
			
			// aapt resource value: 2131230737
			public const int abc_btn_radio_to_on_mtrl_000 = 2131230737;
			
			// aapt resource value: 2131230738
			public const int abc_btn_radio_to_on_mtrl_015 = 2131230738;
			
			// aapt resource value: 2131230739
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131230739;
			
			// aapt resource value: 2131230740
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131230740;
			
			// aapt resource value: 2131230741
			public const int abc_cab_background_internal_bg = 2131230741;
			
			// aapt resource value: 2131230742
			public const int abc_cab_background_top_material = 2131230742;
			
			// aapt resource value: 2131230743
			public const int abc_cab_background_top_mtrl_alpha = 2131230743;
			
			// aapt resource value: 2131230744
			public const int abc_control_background_material = 2131230744;
			
			// aapt resource value: 2131230745
			public const int abc_dialog_material_background = 2131230745;
			
			// aapt resource value: 2131230746
			public const int abc_edit_text_material = 2131230746;
			
			// aapt resource value: 2131230747
			public const int abc_ic_ab_back_material = 2131230747;
			
			// aapt resource value: 2131230748
			public const int abc_ic_arrow_drop_right_black_24dp = 2131230748;
			
			// aapt resource value: 2131230749
			public const int abc_ic_clear_material = 2131230749;
			
			// aapt resource value: 2131230750
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131230750;
			
			// aapt resource value: 2131230751
			public const int abc_ic_go_search_api_material = 2131230751;
			
			// aapt resource value: 2131230752
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131230752;
			
			// aapt resource value: 2131230753
			public const int abc_ic_menu_cut_mtrl_alpha = 2131230753;
			
			// aapt resource value: 2131230754
			public const int abc_ic_menu_overflow_material = 2131230754;
			
			// aapt resource value: 2131230755
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131230755;
			
			// aapt resource value: 2131230756
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131230756;
			
			// aapt resource value: 2131230757
			public const int abc_ic_menu_share_mtrl_alpha = 2131230757;
			
			// aapt resource value: 2131230758
			public const int abc_ic_search_api_material = 2131230758;
			
			// aapt resource value: 2131230759
			public const int abc_ic_voice_search_api_material = 2131230759;
			
			// aapt resource value: 2131230760
			public const int abc_item_background_holo_dark = 2131230760;
			
			// aapt resource value: 2131230761
			public const int abc_item_background_holo_light = 2131230761;
			
			// aapt resource value: 2131230762
			public const int abc_list_divider_material = 2131230762;
			
			// aapt resource value: 2131230763
			public const int abc_list_divider_mtrl_alpha = 2131230763;
			
			// aapt resource value: 2131230764
			public const int abc_list_focused_holo = 2131230764;
			
			// aapt resource value: 2131230765
			public const int abc_list_longpressed_holo = 2131230765;
			
			// aapt resource value: 2131230766
			public const int abc_list_pressed_holo_dark = 2131230766;
			
			// aapt resource value: 2131230767
			public const int abc_list_pressed_holo_light = 2131230767;
			
			// aapt resource value: 2131230768
			public const int abc_list_selector_background_transition_holo_dark = 2131230768;
			
			// aapt resource value: 2131230769
			public const int abc_list_selector_background_transition_holo_light = 2131230769;
			
			// aapt resource value: 2131230770
			public const int abc_list_selector_disabled_holo_dark = 2131230770;
			
			// aapt resource value: 2131230771
			public const int abc_list_selector_disabled_holo_light = 2131230771;
			
			// aapt resource value: 2131230772
			public const int abc_list_selector_holo_dark = 2131230772;
			
			// aapt resource value: 2131230773
			public const int abc_list_selector_holo_light = 2131230773;
			
			// aapt resource value: 2131230774
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131230774;
			
			// aapt resource value: 2131230775
			public const int abc_popup_background_mtrl_mult = 2131230775;
			
			// aapt resource value: 2131230776
			public const int abc_ratingbar_indicator_material = 2131230776;
			
			// aapt resource value: 2131230777
			public const int abc_ratingbar_material = 2131230777;
			
			// aapt resource value: 2131230778
			public const int abc_ratingbar_small_material = 2131230778;
			
			// aapt resource value: 2131230779
			public const int abc_scrubber_control_off_mtrl_alpha = 2131230779;
			
			// aapt resource value: 2131230780
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131230780;
			
			// aapt resource value: 2131230781
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131230781;
			
			// aapt resource value: 2131230782
			public const int abc_scrubber_primary_mtrl_alpha = 2131230782;
			
			// aapt resource value: 2131230783
			public const int abc_scrubber_track_mtrl_alpha = 2131230783;
			
			// aapt resource value: 2131230784
			public const int abc_seekbar_thumb_material = 2131230784;
			
			// aapt resource value: 2131230785
			public const int abc_seekbar_tick_mark_material = 2131230785;
			
			// aapt resource value: 2131230786
			public const int abc_seekbar_track_material = 2131230786;
			
			// aapt resource value: 2131230787
			public const int abc_spinner_mtrl_am_alpha = 2131230787;
			
			// aapt resource value: 2131230788
			public const int abc_spinner_textfield_background_material = 2131230788;
			
			// aapt resource value: 2131230789
			public const int abc_star_black_48dp = 2131230789;
			
			// aapt resource value: 2131230790
			public const int abc_star_half_black_48dp = 2131230790;
			
			// aapt resource value: 2131230791
			public const int abc_switch_thumb_material = 2131230791;
			
			// aapt resource value: 2131230792
			public const int abc_switch_track_mtrl_alpha = 2131230792;
			
			// aapt resource value: 2131230793
			public const int abc_tab_indicator_material = 2131230793;
			
			// aapt resource value: 2131230794
			public const int abc_tab_indicator_mtrl_alpha = 2131230794;
			
			// aapt resource value: 2131230799
			public const int abc_textfield_activated_mtrl_alpha = 2131230799;
			
			// aapt resource value: 2131230800
			public const int abc_textfield_default_mtrl_alpha = 2131230800;
			
			// aapt resource value: 2131230801
			public const int abc_textfield_search_activated_mtrl_alpha = 2131230801;
			
			// aapt resource value: 2131230802
			public const int abc_textfield_search_default_mtrl_alpha = 2131230802;
			
			// aapt resource value: 2131230803
			public const int abc_textfield_search_material = 2131230803;
			
			// aapt resource value: 2131230795
			public const int abc_text_cursor_material = 2131230795;
			
			// aapt resource value: 2131230796
			public const int abc_text_select_handle_left_mtrl = 2131230796;
			
			// aapt resource value: 2131230797
			public const int abc_text_select_handle_middle_mtrl = 2131230797;
			
			// aapt resource value: 2131230798
			public const int abc_text_select_handle_right_mtrl = 2131230798;
			
			// aapt resource value: 2131230804
			public const int abc_vector_test = 2131230804;
			
			// aapt resource value: 2131230805
			public const int avd_hide_password = 2131230805;
			
			// aapt resource value: 2131230806
			public const int avd_show_password = 2131230806;
			
			// aapt resource value: 2131230807
			public const int btn_back = 2131230807;
			
			// aapt resource value: 2131230808
			public const int btn_checkbox_checked_mtrl = 2131230808;
			
			// aapt resource value: 2131230809
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131230809;
			
			// aapt resource value: 2131230810
			public const int btn_checkbox_unchecked_mtrl = 2131230810;
			
			// aapt resource value: 2131230811
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131230811;
			
			// aapt resource value: 2131230812
			public const int btn_menu = 2131230812;
			
			// aapt resource value: 2131230813
			public const int btn_radio_off_mtrl = 2131230813;
			
			// aapt resource value: 2131230814
			public const int btn_radio_off_to_on_mtrl_animation = 2131230814;
			
			// aapt resource value: 2131230815
			public const int btn_radio_on_mtrl = 2131230815;
			
			// aapt resource value: 2131230816
			public const int btn_radio_on_to_off_mtrl_animation = 2131230816;
			
			// aapt resource value: 2131230817
			public const int circular_white_24 = 2131230817;
			
			// aapt resource value: 2131230818
			public const int common_full_open_on_phone = 2131230818;
			
			// aapt resource value: 2131230819
			public const int common_google_signin_btn_icon_dark = 2131230819;
			
			// aapt resource value: 2131230820
			public const int common_google_signin_btn_icon_dark_focused = 2131230820;
			
			// aapt resource value: 2131230821
			public const int common_google_signin_btn_icon_dark_normal = 2131230821;
			
			// aapt resource value: 2131230822
			public const int common_google_signin_btn_icon_dark_normal_background = 2131230822;
			
			// aapt resource value: 2131230823
			public const int common_google_signin_btn_icon_disabled = 2131230823;
			
			// aapt resource value: 2131230824
			public const int common_google_signin_btn_icon_light = 2131230824;
			
			// aapt resource value: 2131230825
			public const int common_google_signin_btn_icon_light_focused = 2131230825;
			
			// aapt resource value: 2131230826
			public const int common_google_signin_btn_icon_light_normal = 2131230826;
			
			// aapt resource value: 2131230827
			public const int common_google_signin_btn_icon_light_normal_background = 2131230827;
			
			// aapt resource value: 2131230828
			public const int common_google_signin_btn_text_dark = 2131230828;
			
			// aapt resource value: 2131230829
			public const int common_google_signin_btn_text_dark_focused = 2131230829;
			
			// aapt resource value: 2131230830
			public const int common_google_signin_btn_text_dark_normal = 2131230830;
			
			// aapt resource value: 2131230831
			public const int common_google_signin_btn_text_dark_normal_background = 2131230831;
			
			// aapt resource value: 2131230832
			public const int common_google_signin_btn_text_disabled = 2131230832;
			
			// aapt resource value: 2131230833
			public const int common_google_signin_btn_text_light = 2131230833;
			
			// aapt resource value: 2131230834
			public const int common_google_signin_btn_text_light_focused = 2131230834;
			
			// aapt resource value: 2131230835
			public const int common_google_signin_btn_text_light_normal = 2131230835;
			
			// aapt resource value: 2131230836
			public const int common_google_signin_btn_text_light_normal_background = 2131230836;
			
			// aapt resource value: 2131230837
			public const int design_fab_background = 2131230837;
			
			// aapt resource value: 2131230838
			public const int design_ic_visibility = 2131230838;
			
			// aapt resource value: 2131230839
			public const int design_ic_visibility_off = 2131230839;
			
			// aapt resource value: 2131230840
			public const int design_password_eye = 2131230840;
			
			// aapt resource value: 2131230841
			public const int design_snackbar_background = 2131230841;
			
			// aapt resource value: 2131230842
			public const int detail_list_white_24 = 2131230842;
			
			// aapt resource value: 2131230843
			public const int dodaj_icon = 2131230843;
			
			// aapt resource value: 2131230844
			public const int dollar = 2131230844;
			
			// aapt resource value: 2131230845
			public const int fastfood = 2131230845;
			
			// aapt resource value: 2131230846
			public const int folder = 2131230846;
			
			// aapt resource value: 2131230847
			public const int googleg_disabled_color_18 = 2131230847;
			
			// aapt resource value: 2131230848
			public const int googleg_standard_color_18 = 2131230848;
			
			// aapt resource value: 2131230849
			public const int group_list_white_24 = 2131230849;
			
			// aapt resource value: 2131230850
			public const int ic_add_DlaSlepego_24dp = 2131230850;
			
			// aapt resource value: 2131230851
			public const int ic_add_white_24dp = 2131230851;
			
			// aapt resource value: 2131230852
			public const int ic_clock_black_24dp = 2131230852;
			
			// aapt resource value: 2131230853
			public const int ic_delete_white_24dp = 2131230853;
			
			// aapt resource value: 2131230854
			public const int ic_kat = 2131230854;
			
			// aapt resource value: 2131230855
			public const int ic_keyboard_black_24dp = 2131230855;
			
			// aapt resource value: 2131230856
			public const int ic_launcher = 2131230856;
			
			// aapt resource value: 2131230857
			public const int ic_launcher_round = 2131230857;
			
			// aapt resource value: 2131230858
			public const int ic_menu_camera = 2131230858;
			
			// aapt resource value: 2131230859
			public const int ic_menu_cameraDlaSlepego = 2131230859;
			
			// aapt resource value: 2131230860
			public const int ic_menu_gallery = 2131230860;
			
			// aapt resource value: 2131230861
			public const int ic_menu_manage = 2131230861;
			
			// aapt resource value: 2131230862
			public const int ic_menu_send = 2131230862;
			
			// aapt resource value: 2131230863
			public const int ic_menu_share = 2131230863;
			
			// aapt resource value: 2131230864
			public const int ic_menu_slideshow = 2131230864;
			
			// aapt resource value: 2131230865
			public const int ic_mtrl_checked_circle = 2131230865;
			
			// aapt resource value: 2131230866
			public const int ic_mtrl_chip_checked_black = 2131230866;
			
			// aapt resource value: 2131230867
			public const int ic_mtrl_chip_checked_circle = 2131230867;
			
			// aapt resource value: 2131230868
			public const int ic_mtrl_chip_close_circle = 2131230868;
			
			// aapt resource value: 2131230869
			public const int ic_notification = 2131230869;
			
			// aapt resource value: 2131230870
			public const int ic_posm = 2131230870;
			
			// aapt resource value: 2131230871
			public const int ic_zaltaren = 2131230871;
			
			// aapt resource value: 2131230872
			public const int ic_start = 2131230872;
			
			// aapt resource value: 2131230873
			public const int material_cursor_drawable = 2131230873;
			
			// aapt resource value: 2131230874
			public const int material_ic_calendar_black_24dp = 2131230874;
			
			// aapt resource value: 2131230875
			public const int material_ic_clear_black_24dp = 2131230875;
			
			// aapt resource value: 2131230876
			public const int material_ic_edit_black_24dp = 2131230876;
			
			// aapt resource value: 2131230877
			public const int material_ic_keyboard_arrow_left_black_24dp = 2131230877;
			
			// aapt resource value: 2131230878
			public const int material_ic_keyboard_arrow_next_black_24dp = 2131230878;
			
			// aapt resource value: 2131230879
			public const int material_ic_keyboard_arrow_previous_black_24dp = 2131230879;
			
			// aapt resource value: 2131230880
			public const int material_ic_keyboard_arrow_right_black_24dp = 2131230880;
			
			// aapt resource value: 2131230881
			public const int material_ic_menu_arrow_down_black_24dp = 2131230881;
			
			// aapt resource value: 2131230882
			public const int material_ic_menu_arrow_up_black_24dp = 2131230882;
			
			// aapt resource value: 2131230883
			public const int mtrl_dialog_background = 2131230883;
			
			// aapt resource value: 2131230884
			public const int mtrl_dropdown_arrow = 2131230884;
			
			// aapt resource value: 2131230885
			public const int mtrl_ic_arrow_drop_down = 2131230885;
			
			// aapt resource value: 2131230886
			public const int mtrl_ic_arrow_drop_up = 2131230886;
			
			// aapt resource value: 2131230887
			public const int mtrl_ic_cancel = 2131230887;
			
			// aapt resource value: 2131230888
			public const int mtrl_ic_error = 2131230888;
			
			// aapt resource value: 2131230889
			public const int mtrl_navigation_bar_item_background = 2131230889;
			
			// aapt resource value: 2131230890
			public const int mtrl_popupmenu_background = 2131230890;
			
			// aapt resource value: 2131230891
			public const int mtrl_popupmenu_background_dark = 2131230891;
			
			// aapt resource value: 2131230892
			public const int mtrl_tabs_default_indicator = 2131230892;
			
			// aapt resource value: 2131230893
			public const int navigation_empty_icon = 2131230893;
			
			// aapt resource value: 2131230894
			public const int notification_action_background = 2131230894;
			
			// aapt resource value: 2131230895
			public const int notification_bg = 2131230895;
			
			// aapt resource value: 2131230896
			public const int notification_bg_low = 2131230896;
			
			// aapt resource value: 2131230897
			public const int notification_bg_low_normal = 2131230897;
			
			// aapt resource value: 2131230898
			public const int notification_bg_low_pressed = 2131230898;
			
			// aapt resource value: 2131230899
			public const int notification_bg_normal = 2131230899;
			
			// aapt resource value: 2131230900
			public const int notification_bg_normal_pressed = 2131230900;
			
			// aapt resource value: 2131230901
			public const int notification_icon_background = 2131230901;
			
			// aapt resource value: 2131230902
			public const int notification_template_icon_bg = 2131230902;
			
			// aapt resource value: 2131230903
			public const int notification_template_icon_low_bg = 2131230903;
			
			// aapt resource value: 2131230904
			public const int notification_tile_bg = 2131230904;
			
			// aapt resource value: 2131230905
			public const int notify_panel_notification_icon_bg = 2131230905;
			
			// aapt resource value: 2131230906
			public const int pizza = 2131230906;
			
			// aapt resource value: 2131230907
			public const int pizza1 = 2131230907;
			
			// aapt resource value: 2131230908
			public const int pizza2 = 2131230908;
			
			// aapt resource value: 2131230909
			public const int plac_icon = 2131230909;
			
			// aapt resource value: 2131230910
			public const int Pusty = 2131230910;
			
			// aapt resource value: 2131230911
			public const int ramka = 2131230911;
			
			// aapt resource value: 2131230912
			public const int ramka_oval = 2131230912;
			
			// aapt resource value: 2131230913
			public const int ramka_sharp = 2131230913;
			
			// aapt resource value: 2131230914
			public const int side_nav_bar = 2131230914;
			
			// aapt resource value: 2131230915
			public const int slice = 2131230915;
			
			// aapt resource value: 2131230916
			public const int splash_back = 2131230916;
			
			// aapt resource value: 2131230917
			public const int test_custom_background = 2131230917;
			
			// aapt resource value: 2131230918
			public const int tooltip_frame_dark = 2131230918;
			
			// aapt resource value: 2131230919
			public const int tooltip_frame_light = 2131230919;
			
			// aapt resource value: 2131230920
			public const int user_white_24 = 2131230920;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Font {
			
			// aapt resource value: 2131296256
			public const int roboto = 2131296256;
			
			static Font() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Font() {
			}
		}
	}
}
#pragma warning restore 1591
