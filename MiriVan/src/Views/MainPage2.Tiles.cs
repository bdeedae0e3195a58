/*
 * GetTile builds one home-page tile of a requested kind and the handlers below act when a tile is
 * tapped. For that tile it takes per-account flags and icon names from App.AccountCode, fills a
 * MainPageTileData, applies account overrides and then the App.IsJALMETRAApp overrides, builds a
 * MainPageTile, adds it to the shared Tiles collection, wires its Clicked handler and returns it.
 * The shoplink argument picks some variants by exact match and is also captured by the click
 * handler. The handlers open links with Launcher, push pages onto Navigation or show popups
 * through PopupNavigation. For gie001, tapping a salon tile saves the salon id, subscribes
 * GieBookNow to ViewModel.GieStateChanged and starts a reload, and GieBookNow opens the services
 * page on success.
 */
using System;
using System.Linq;
using System.Net.Http;
using MiriVan.Controls;
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.ViewModels;
using FFImageLoading.Transformations;
using Plugin.DeviceInfo;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;
using Device = Xamarin.Forms.Device;

namespace MiriVan.Views {
	public partial class MainPage2 : BasePage {
		/// <summary>
		/// Every branch adds the tile it builds to Tiles before returning it, so calling this twice
		/// for one type leaves two tiles in Tiles. An empty shoplink means the tile has no link,
		/// and several branches test for that with string.IsNullOrEmpty.
		/// </summary>
		private MainPageTile GetTile(MainPageTile.MainPageTileType type, double width, double height, string shoplink = "") {
			// isHob matches any code starting with "hob", hob004 included, so isHobMan is true
			// only when isHob is true too. Branches that test both must check isHobMan first.
			bool isHob = App.AccountCode.StartsWith("hob"),
				isHobMan = App.AccountCode == "hob004",
				isCll = App.AccountCode == "cll001",
				isLeo = App.AccountCode == "leo001";

			// Several tile kinds share these three icon names; LOGIN, REGISTER, LOGOUT and
			// EXTERNAL reuse them. cll001 gets numbered images, hob004 the _MAN variants and every
			// other account the plain names.
			string myAccIcon = isCll ? "_7" : isHobMan ? "MYACCOUNT_MAN" : "MYACCOUNT";
			string loyaltyIcon = isCll ? "_1" : isHobMan ? "LOYALTY_MAN" : "LOYALTY";
			string myBookingsIcon = isCll ? "_6" : isHobMan ? "MYBOOKINGS_MAN" : "MYBOOKINGS";
			// For these two accounts the loyalty and points tiles get the "LOYALTY CARDS" and
			// "LOYALTY POINTS" titles, and the points tile uses the "POINTS" image.
			bool loggedInIconsClub = App.AccountCode == "ani001" || App.AccountCode == "arc002";
			// Most tiles copy this value into IsTileOverlay. The listed accounts, and every
			// account whose code starts with "hob", get tiles without the overlay.
			bool showTileOverlay = true;
			if (isHob
				|| App.AccountCode == "hrt001"
				|| App.AccountCode == "jac002"
				|| App.AccountCode == "zen004"
				|| App.AccountCode == "hmb001"
				|| App.AccountCode == "noc001"
				|| App.AccountCode == "zap001"
				|| App.AccountCode == "con001"
				|| App.AccountCode == "bce001"
				|| App.AccountCode == "sar001"
				|| App.AccountCode == "koo001") {
				showTileOverlay = false;
			}

			// This value feeds HasTitle on most tiles. Some branches still set HasTitle
			// themselves; for example the rhb003 salon tile turns its title back on even though
			// rhb003 is in this list.
			bool showTileTitle = true;
			if (App.AccountCode == "arq001"
			    || App.AccountCode == "rhb003"
				|| App.AccountCode == "fgs001"
				|| App.AccountCode == "ble001"
			    || App.AccountCode == "hgl001"
			    || App.AccountCode == "bts002") {
				showTileTitle = false;
			}

			// The JALMETRA app resets every per-account choice made above, so account codes that share
			// a prefix or value with JALMETRA settings cannot leak their variants into it. This block
			// has to stay after the account checks, or they would overwrite it.
			if (App.IsJALMETRAApp) {
				isHob = false;
				isHobMan = false;
				isCll = false;
				isLeo = false;
				myAccIcon = "MYACCOUNT";
				loyaltyIcon = "LOYALTY";
				myBookingsIcon = "MYBOOKINGS";
				loggedInIconsClub = false;
				showTileOverlay = false;
				showTileTitle = false;
			}

			// Each branch below handles one tile type. The last else catches every type not named,
			// including the book-now tile.
			if (type == MainPageTile.MainPageTileType.MY_SALON) {
				string mySalonIcon = isCll ? "_2" : isHobMan ? "MYSALON_MAN" : "MYSALON";

				// The title chain is checked top to bottom and the first match wins. For example
				// leo001 gets "contact" and never reaches the default "MY SALON".
				var tileData = new MainPageTile.MainPageTileData {
					Title = isLeo ? "contact"
						  : isCll ? "CONTACT US"
						  : App.AccountCode == "noc001" ? "My Salon"
						  : App.AccountCode == "zen004" ? "SALON INFORMATION"
						  : App.AccountCode == "pch001" ? "MY CLINIC"
						  : App.AccountCode == "tbe002" ? "ABOUT US"
					      : App.AccountCode == "bts002" ? "MY SPA"
					      : "MY SALON",
					ImageSrc = mySalonIcon,
					HasTitle = showTileTitle,
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay
				};

				// In the JALMETRA app the salon tile title is always "MY SALON" whatever the
				// account-specific title chosen above.
				if (App.IsJALMETRAApp) {
					tileData.Title = "MY SALON";
				} else if (App.AccountCode == "gie001" && !string.IsNullOrEmpty(shoplink)) {
					// For gie001 the shoplink holds a salon id, not a URL. The loop searches the
					// cached lite salon list for that id.
					var salonsLite = LocalStorageService.APISalonsLiteData.Get();
					// Starting from an empty APISalonLite means an id that is not in the list
					// leaves SalonID empty. The check below then keeps the default icon and title.
					var currentSalon = new APISalonLite();
					foreach (var item in salonsLite.Salons) {
						if (item.SalonID == shoplink) {
							currentSalon = item;
							break;
						}
					}

					if (!string.IsNullOrEmpty(currentSalon.SalonID)) {
						tileData.ImageSrc = currentSalon.ImageLink;
						// The cached salon's image and upper-cased name replace the defaults. For
						// example, a salon named "Main St" gives the title "BOOK AT MAIN ST".
						tileData.Title = $"BOOK AT {currentSalon.Name.ToUpper()}";
					}
				} else {
					// For these accounts the tile shows the home salon's own ImageLink. The usual
					// salon icon is kept as the placeholder.
					bool dynamicTile = App.AccountCode == "uqe001"
						|| App.AccountCode == "hlg001"
						|| App.AccountCode == "ani001"
						|| App.AccountCode == "zap001"
						|| App.AccountCode == "tay002"
						|| App.AccountCode == "coc001";

					if (dynamicTile) {
						tileData.ImageSrc = ViewModel.Base.CoreData.HomeSalon.Salon.ImageLink;
						tileData.ImgPlaceholder = mySalonIcon;
					}
					else if (App.AccountCode == "rhb003") {
						tileData.HasTitle = true;
						tileData.Title = "CHOOSE MY SALON";
						// The name is lower-cased before matching, so the match ignores case. The
						// first test that matches wins, so a name containing both words gets the
						// first image.
						if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("giff")) {
							tileData.ImageSrc = "MYSALON_G";
						}
						else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("muir")) {
							tileData.ImageSrc = "MYSALON_M";
						}
						else {
							tileData.ImageSrc = "MYSALON";
						}
					} else if (App.AccountCode == "wst001") {
						// wst001 has no else branch, so a home salon name that contains neither
						// word keeps mySalonIcon.
						if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("ilkley")) {
							tileData.ImageSrc = "MYSALON_I";
						}
						else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("skipton")) {
							tileData.ImageSrc = "MYSALON_S";
						}
					} else if (App.AccountCode == "ygh001") {
						// ygh001 matches the same way and falls back to "MYSALON" when neither
						// word is found.
						if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("duleek")) {
							tileData.ImageSrc = "MYSALON_DU";
						} else if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("stamullen")) {
							tileData.ImageSrc = "MYSALON_ST";
						}
						else {
							tileData.ImageSrc = "MYSALON";
						}
					}	else if (App.AccountCode == "chd003") {
						if (ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("leighton")) {
							tileData.ImageSrc = "MYSALON_L";
						}
					}
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// The lambda captures shoplink, so each gie001 salon tile passes its own salon id
				// to OnMySalonClicked.
				tile.Clicked += (o, e) => OnMySalonClicked(o, e, shoplink);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.LOYALTY) {
				// loggedInIconsClub is tested first in the title chain, so those two accounts
				// always get "LOYALTY CARDS" outside App.IsJALMETRAApp.
				var tileData = new MainPageTile.MainPageTileData {
					Width = width,
					HasTitle = showTileTitle,
					Height = height,
					ImageSrc = loyaltyIcon,
					IsTileOverlay = showTileOverlay,
					Title = loggedInIconsClub ? "LOYALTY CARDS"
						  : isLeo ? "loyalty"
						  : isCll ? "THE SALON"
						  : App.AccountCode == "iwb001" ? "SAVINGS CLUB"
						  : App.AccountCode == "kkh001" ? "MY REWARDS"
						  : App.AccountCode == "reg001" ? "REWARDS"
						  : App.AccountCode == "tay002" ? "PROMOTIONS"
						  : App.AccountCode == "spo002" ? "TREBBLY"
						  : App.AccountCode == "hcb001" ? "NEWS"
						  : App.AccountCode == "hab002" ? "FERN MILES"
						  : "LOYALTY"
				};

				if (App.IsJALMETRAApp) {
					tileData.Title = "LOYALTY";
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// isCll is passed after the App.IsJALMETRAApp reset above, so it is false in that
				// app even for cll001.
				tile.Clicked += (o, e) => LoyaltyTapped(o, e, isCll);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.POINTS) {
				// mbb001, dem001 and the two club accounts use the "POINTS" image. Every other
				// account reuses loyaltyIcon.
				var tileData = new MainPageTile.MainPageTileData {
					ImageSrc = (App.AccountCode == "mbb001" || App.AccountCode == "dem001") || loggedInIconsClub ? "POINTS" : loyaltyIcon,
					HasTitle = showTileTitle,
					Height = height,
					Width = width,
					Title = loggedInIconsClub || App.AccountCode == "cbr002" ? "LOYALTY POINTS" : App.AccountCode == "noc001" ? "Points & Rewards" : "POINTS",
					IsTileOverlay = showTileOverlay
				};

				// Only hob accounts and shb001 get a status title instead of a fixed one. The
				// tests are checked in order: the cut-off, then login, then a zero balance, then
				// the balance text.
				if (isHob || App.AccountCode == "shb001") {
					// The cut-off is compared with DateTime.Now, the device's local clock, and
					// applies only to hob accounts.
					if (DateTime.Now < new DateTime(2024, 7, 15) && isHob) {
						tileData.Title = "COMING SOON";
					}
					else if (!ViewModel.Base.Client.IsLoggedIn) {
						tileData.Title = "LOGIN OR REGISTER";
					}
					else if (ViewModel.Base.Client.PointsBalance < 1 && isHob) {
						tileData.Title = "BOOK NOW TO START EARNING POINTS";
					}
					else {
						tileData.Title = "YOU HAVE " + ViewModel.Base.Client.PointsBalance + " POINTS";
					}
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// CreatePointsTileTapped builds the tap handler from the same tileData, after its
				// title has been settled.
				tile.Clicked += CreatePointsTileTapped(tileData);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.GIFTCARDS) {
				string giftCardImage = "GIFTCARD";

				// sbr002 and jus001 use the gift card image link from settings when it is set.
				// Otherwise they keep "GIFTCARD".
				if (App.AccountCode == "sbr002" || App.AccountCode == "jus001") {
					if (!string.IsNullOrEmpty(ViewModel.Base.CoreData.Settings.GiftCardImageLink)) {
						giftCardImage = ViewModel.Base.CoreData.Settings.GiftCardImageLink;
					}
				}

				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					Height = height,
					Width = width,
					ImageSrc = giftCardImage,
					IsTileOverlay = showTileOverlay && !isHob,
					Title = isLeo ? "gift" : App.AccountCode == "gol001" ? "E - GIFT CARDS" : App.AccountCode == "hrt001" ? "GIFT VOUCHERS" : App.AccountCode=="hab002" ? "FERN MONEY" : "GIFT CARDS"
				};

				if (App.IsJALMETRAApp) {
					// A tile exactly twice as wide as it is tall counts as wide. For example 200
					// by 100 gives "GIFTCARD_W", while 200 by 100.5 gives "GIFTCARD", because the
					// comparison is exact.
					tileData.ImageSrc = (width == height * 2) ? "GIFTCARD_W" : "GIFTCARD";
					tileData.Title = "GIFT CARDS";
				}
				else if (isHob) {
					// For hob accounts, a link makes this the gift card tile; without one it is
					// the e-gift card tile.
					if (!string.IsNullOrEmpty(shoplink)) {
						tileData.ImageSrc = "GIFTCARD";
						tileData.Title = "GIFT CARDS";
					}
					else {
						tileData.ImageSrc = "EGIFTCARD";
						tileData.Title = "E-GIFT CARDS";
					}
				}
				else if (App.AccountCode == "sal008") {
					// only for tile like W
					if (height * 2 == width) {
						tileData.HasTitle = false;
					}
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// ShopTapped gets both the link and isHob, so the handler can tell the hob
				// variants apart.
				tile.Clicked += (o, e) => ShopTapped(o, e, shoplink, isHob);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.SHOP) {
				string title = isHob ? "SHOP ELM HOMECARE" : App.AccountCode == "kkh001" ? "MY HAIRCARE" : "ONLINE SHOP";
				string imageSrc = "SHOP";

				// Each special case needs both the account code and this exact link. Any other
				// link for these accounts keeps the "SHOP" image and the default title.
				if (App.AccountCode == "mdh002" && shoplink == "https://www.google.com/search?q=example+salon+reviews") {
					imageSrc = "REVIEWS";
					title = "REVIEWS";
				} else if (App.AccountCode == "zap001" && shoplink == "https://www.salon-reviews.example/salon-reviews-uk/") {
					title = "REVIEWS";
					imageSrc = "REVIEWS";
				} else if (App.AccountCode == "bam001" && shoplink == "https://www.salon-promotions.example/promotions/") {
					imageSrc = "OFFERS";
					title = "PROMOTIONS";
				} else if (App.AccountCode == "buz001" && shoplink == "https://salon-home.example/") {
					imageSrc = "REVIEW";
					title = "REVIEWS";
				} else if (App.AccountCode == "rdz001" && shoplink == "https://www.salon-website.example/") {
					imageSrc = "WEBSITE";
					title = "WEBSITE";
				} else if (App.AccountCode == "ihb001" && shoplink == "https://g.page/r/EXAMPLE/review") {
					imageSrc = "REVIEW";
					title = "REVIEW";
				} else if (App.AccountCode == "tbe002") {
					title = "PRODUCTS";
					// tbe002 ignores the link it was given and uses the shop link from settings.
					// The click lambda reads this new value, so an empty setting yields a "COMING
					// SOON" title and a tap that OnShopClicked ignores.
					shoplink = ViewModel.Base.CoreData.Settings.ShopLink;
					if (string.IsNullOrEmpty(shoplink)) {
						title += " - COMING SOON";
					}
				}

				if (App.IsJALMETRAApp) {
					imageSrc = width == height * 2 ? "SHOP_W" : "SHOP";
					// In the JALMETRA app the shop tile has an empty title and shows only the image.
					title = "";
				}

				// The shop tile builds its data after the title and image are settled, unlike the
				// other branches that patch tileData afterwards.
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					Height = height,
					Width = width,
					ImageSrc = imageSrc,
					Title = title,
					IsTileOverlay = showTileOverlay
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnShopClicked(o, e, shoplink);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.MY_BOOKINGS) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = myBookingsIcon,
					IsTileOverlay = App.AccountCode == "bar001" ? false : showTileOverlay,
					Height = height,
					Width = width,
					Title =  isLeo? "my bookings" : App.AccountCode == "noc001" ? " Manage My Bookings" : "MY BOOKINGS"
				};

				if (App.IsJALMETRAApp) {
					tileData.Title = "MY BOOKINGS";
				}
				else  if (App.AccountCode == "mlh002") {
					tileData.HasTitle = false;
				}

				// The second constructor argument is true only for bar001 outside
				// App.IsJALMETRAApp. The account, login and register tiles repeat the same
				// expression.
				var tile = new MainPageTile(tileData, App.AccountCode == "bar001" && !App.IsJALMETRAApp);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => BookTapped(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.MY_ACCOUNT) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = myAccIcon,
					IsTileOverlay = App.AccountCode == "bar001" ? false : showTileOverlay,
					Height = height,
					Width = width,
					Title = isLeo ? "account" : App.AccountCode == "noc001" ? "My Account" : "MY ACCOUNT"
				};

				if (App.IsJALMETRAApp) {
					tileData.Title = "MY ACCOUNT";
					showTileOverlay = true;
				}

				var tile = new MainPageTile(tileData, App.AccountCode == "bar001" && !App.IsJALMETRAApp);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnMyAccountClicked(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.LOGOUT) {
				// The logout tile reuses the account icon and always has the title "LOG OUT".
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = myAccIcon,
					IsTileOverlay = showTileOverlay,
					Height = height,
					Width = width,
					Title = "LOG OUT"
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += async (o, e) => await ViewModel.Base.LogOut();
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.LOGIN) {
				// Five accounts get the dedicated "LOGIN" image, tri003 and kao001 the account
				// icon, and every other account the bookings icon. The register tile below swaps
				// the last two.
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = (App.AccountCode =="fgs001" || App.AccountCode == "ble001" || App.AccountCode == "hgl001" || App.AccountCode == "rhb003" || App.AccountCode == "arq001") ? "LOGIN" : (App.AccountCode == "tri003" || App.AccountCode =="kao001") ? myAccIcon : myBookingsIcon,
					Height = height,
					Width = width,
					IsTileOverlay = App.AccountCode == "bar001" ? false : showTileOverlay,
					Title = isLeo ? "login" : App.AccountCode == "noc001" ? "Login" : "LOGIN"
				};

				if (App.IsJALMETRAApp) {
					tileData.ImageSrc = "LOGIN";
					tileData.Title = "LOGIN";
					// In App.IsJALMETRAApp the login tile turns the overlay back on, although
					// showTileOverlay was reset to false above.
					tileData.IsTileOverlay = true;
				}
				else if (App.AccountCode == "mlh002") {
					tileData.HasTitle = false;
				}
				else if (App.AccountCode == "mci001") {
					tileData.ImageSrc = "LOGIN";
				}

				var tile = new MainPageTile(tileData, App.AccountCode == "bar001" && !App.IsJALMETRAApp);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnLoginClicked(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.REGISTER) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = (App.AccountCode == "fgs001" || App.AccountCode == "arq001" || App.AccountCode == "ble001" || App.AccountCode == "hgl001" || App.AccountCode == "rhb003") ? "REGISTER" : (App.AccountCode == "kao001" || App.AccountCode == "tri003") ? myBookingsIcon : myAccIcon,
					Height = height,
					Width = width,
					IsTileOverlay = App.AccountCode == "bar001" ? false : showTileOverlay,
					Title = isLeo ? "register" : App.AccountCode == "noc001" ? "Register" : "REGISTER"
				};

				if (App.IsJALMETRAApp) {
					// The register tile, like the login tile, forces the overlay on in
					// App.IsJALMETRAApp.
					tileData.IsTileOverlay = true;
					tileData.ImageSrc = "REGISTER";
					tileData.Title = "REGISTER";
				}

				var tile = new MainPageTile(tileData, App.AccountCode == "bar001" && !App.IsJALMETRAApp);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnRegister(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.MEET_THE_TEAM) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "TEAM",
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay,
					Title = App.AccountCode == "gie001" ? "STYLISTS" : "MEET THE TEAM"
				};

				// kao001 shows its team tile with the "LOYALTY" image.
				if (App.AccountCode == "kao001") {
					tileData.ImageSrc = "LOYALTY";
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnMeetTheTeam(o, e, shoplink);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.OFFERS) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "OFFERS",
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay,
					Title = App.AccountCode == "hob003" ? "OUR OFFERS" : App.AccountCode == "hmb001" ? "RINGO PARKING" : "OFFERS"
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// OpenShop gets only the sender and the link, not the event arguments.
				tile.Clicked += (o, e) => OpenShop(o, shoplink);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.COLOUR) {
				// The colour tile ignores showTileTitle and showTileOverlay: it always has a title
				// and never has the overlay. Its tap goes to OnCheckoutTap with the link.
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = true,
					ImageSrc = "COLOUR",
					Height = height,
					Width = width,
					IsTileOverlay = false,
					Title = "COLOUR MENU"
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnCheckoutTap(o, e, shoplink);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.EXTERNAL) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "EXTERNAL",
					IsTileOverlay = App.AccountCode == "bar001" ? false : showTileOverlay,
					Height = height,
					Width = width,
					Title =	 App.AccountCode == "udh001" ? "LEAVE A REVIEW" : App.AccountCode == "mod003" ? "GALLERY" : isLeo ? "account" : App.AccountCode == "ygh001" ? "SAVINGS CLUB" : App.AccountCode == "noc001" ? "My Account" : "MY ACCOUNT"
				};

				// hob004 is checked before the general hob test because its code also starts with
				// "hob"; the other order would make this branch unreachable.
				if (isHobMan) {
					tileData.ImageSrc = "LOYALTY_MAN";
					tileData.Title = "ELM Studio Gift Card";
				}
				else if (isHob) {
					// The subscription title switches on DateTime.Today reaching a fixed cut-off,
					// so it changes only when the tile is rebuilt.
					tileData.Title = (DateTime.Today >= new DateTime(2024, 09, 27)) ? "NEW! BLOW DRY SUBSCRIPTIONS" : "BLOW DRY SUBSCRIPTIONS COMING SOON!";
				}
				else if (App.AccountCode == "hab002") {
					// hab002, dem001 and thh001 pick a variant by comparing the link exactly;
					// thh001 uses the literal "tips" as its marker.
					if (shoplink == "https://fern-salon.example/our-prices/") {
						tileData.ImageSrc = myAccIcon;
						tileData.Title = "FERN MENU";
					} else {
						tileData.ImageSrc = "FAQ";
						tileData.Title = "GOOD TO KNOW";
					}
				}
				else if (App.AccountCode == "gry001") {
					tileData.ImageSrc = "LOYALTY";
					tileData.Title = "PROMOTIONS";
				}
				else if (App.AccountCode == "dem001") {
					if (shoplink == "https://www.booking-maker.example/feature/salon-app/") {
						tileData.ImageSrc = "INTERNAL";
						tileData.Title = "OPEN LINK INTERNAL";
					} else {
						tileData.Title = "OPEN LINK EXTERNAL";
					}
				}
				else if (App.AccountCode == "thh001") {
					if(shoplink == "tips") {
						tileData.ImageSrc = "TIPS";
						tileData.Title = "TIP MY STYLIST";
					} else {
						tileData.ImageSrc = "EXTERNAL";
						tileData.Title = "LEAVE A REVIEW";
					}
				}

				// Unlike the other tiles, this passes the "bar001" flag even in the JALMETRA app.
				var tile = new MainPageTile(tileData, App.AccountCode == "bar001");
				Tiles.Add(tile);
				// OnShopTap gets the link and both hob flags, so hob004 and the other hob accounts
				// can be told apart on tap.
				tile.Clicked += (o, e) => OnShopTap(o, e, shoplink, isHob, isHobMan);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.REFRESHMENTS) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "SUNDRIES",
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay,
					Title = "REFRESHMENTS"
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// The refreshments tile sends its tap to OnPhotoTap.
				tile.Clicked += (o, e) => OnPhotoTap(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.SOCIAL) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "SOCIAL",
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay,
					Title = "FOLLOW US"
				};

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnSocialClicked(o, e);
				return tile;
			}
			else if (type == MainPageTile.MainPageTileType.COURSES) {
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = showTileTitle,
					ImageSrc = "COURSES",
					Height = height,
					Width = width,
					IsTileOverlay = showTileOverlay,
					Title = "COURSES"
				};

				// The "COURSES_B" image needs a home salon name that contains "beauty" but not
				// "hair". For example "Main Beauty" gets it, while "Hair and Beauty" keeps
				// "COURSES".
				if (App.AccountCode == "sak003" && ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("beauty") && !ViewModel.Base.CoreData.HomeSalon.Salon.Name.ToLower().Contains("hair")) {
					tileData.ImageSrc = "COURSES_B";
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				tile.Clicked += (o, e) => OnCourseTap(o, e);
				return tile;
			}
			else {
				// An exact match on the account and its link marks a tips tile. It then takes the
				// "TIPS" image instead of "BOOKNOW".
				bool isCllTips = App.AccountCode == "cll001" && shoplink == "https://www.thanku.app/?tuid=00000000035";
				bool isWooTips = App.AccountCode == "woo001" && shoplink == "https://thanku.app/?tuid=00000001380";
				// By default the book-now tile has no title and no overlay. The accounts below add
				// them only outside App.IsJALMETRAApp.
				var tileData = new MainPageTile.MainPageTileData {
					HasTitle = false,
					ImageSrc = isCllTips || isWooTips ? "TIPS" : "BOOKNOW",
					Height = height,
					Width = width,
					IsTileOverlay = false
				};

				if (!App.IsJALMETRAApp) {
					// A woo001 tips tile gets the overlay and a title. A cll001 tips tile keeps
					// only the image.
					if (isWooTips) {
						tileData.HasTitle = true;
						tileData.IsTileOverlay = true;
						tileData.Title = "THANK YOU";
					}
					else if ((isLeo || App.AccountCode == "dgh002" || App.AccountCode == "mdh002" || App.AccountCode == "zen004" || App.AccountCode == "tva001")&& !App.IsJALMETRAApp) {
						tileData.HasTitle = true;
						tileData.Title = "BOOK NOW";
						tileData.IsTileOverlay = showTileOverlay;
						// leo001 takes the shared book-now branch and then swaps in its own title.
						if (isLeo) {
							tileData.Title = "book";
						}
					}
					else if (App.AccountCode == "mod003") {
						tileData.HasTitle = true;
						tileData.Title = "CLICK TO BOOK";
						tileData.IsTileOverlay = showTileOverlay;
					} else if (App.AccountCode == "dem001") {
						tileData.HasTitle = true;
						tileData.Title = "BOOK NOW";
						tileData.IsTileOverlay = showTileOverlay;
					} else if (App.AccountCode == "mci001") {
						tileData.HasTitle = true;
						tileData.Title = "BOOK NOW";
					}
				}

				var tile = new MainPageTile(tileData);
				Tiles.Add(tile);
				// The handler gets the link and all three flags, so it can tell tips tiles and
				// leo001 apart from a plain booking tap.
				tile.Clicked += (o, e) => Order_Clicked(o, e, shoplink, isLeo, isCllTips, isWooTips);
				return tile;
			}
		}

		/// <summary>
		/// GieBookNow ignores any state other than Success and stays subscribed until one arrives.
		/// It unsubscribes before navigating, so a later state change does not push a second
		/// services page.
		/// </summary>
		private async void GieBookNow(object sender, MainPageStateChangedArgs e) {
			if (e.State == PageStateType.Success) {
				ViewModel.GieStateChanged -= GieBookNow;
				await Navigation.PushAsync(new BrowseServicesPage(ViewModel.Base));
			}
		}

		/// <summary>
		/// Opens the salon popup of the configured kind, as the header logo does. For gie001 the
		/// tile carries a salon id: that salon becomes the home salon, and GieBookNow opens the
		/// services once the page has reloaded.
		/// </summary>
		private async void OnMySalonClicked(object sender, EventArgs e, string shoplink) {
			if (App.AccountCode == "gie001" && !string.IsNullOrEmpty(shoplink)) {
				// The selected salon is saved, and the basket emptied, only when the tapped id
				// differs from the stored one. Tapping the current salon keeps the basket.
				if (shoplink != LocalStorageService.SelectedSalonIDStorage.Get()) {
					LocalStorageService.SelectedSalonIDStorage.Save(shoplink);
					ViewModel.Base.Basket?.RemoveAll();
				}
				// The handler is attached before InteractionsTapped starts the reload, so the
				// state change that follows is not missed.
				ViewModel.GieStateChanged += GieBookNow;
				InteractionsTapped(sender, e);
			}
			else if (App.AccountCode == "leo001" || App.mySalonPopUpType == App.MySalonPopUpType.LEO) {
				await PopupNavigation.Instance.PushAsync(new PopUps.LEO_MySalonPopUp(ViewModel.Base));
			}
			else if (App.mySalonPopUpType == App.MySalonPopUpType.ALT) {
				await PopupNavigation.Instance.PushAsync(new PopUps.ALT_MySalonPopUp(ViewModel.Base));
			}
			else {
				await PopupNavigation.Instance.PushAsync(new PopUps.MySalonPopUp(ViewModel.Base));
			}
		}

		/// <summary>
		/// The shop link opens in the browser; an empty link (no shop yet) makes the tap do nothing.
		/// </summary>
		private async void OnShopClicked(object sender, EventArgs e, string shoplink) {
			if (!string.IsNullOrEmpty(shoplink)) {
				await Launcher.OpenAsync(shoplink);
			}
		}

		/// <summary>
		/// The account, login and register handlers each push a page built with the shared
		/// ViewModel.Base.
		/// </summary>
		private async void OnMyAccountClicked(object sender, EventArgs e) {
			await Navigation.PushAsync(new MyDetailsPage(ViewModel.Base));
		}

		private async void OnLoginClicked(object sender, EventArgs e) {
			await Navigation.PushAsync(new LoginPage(ViewModel.Base));
		}

		private async void OnRegister(object sender, EventArgs e) {
			await Navigation.PushAsync(new RegisterPage(ViewModel.Base));
		}

		/// <summary>
		/// A tile given a link opens the salon's own team page in the browser; otherwise the team
		/// page of the app opens.
		/// </summary>
		private async void OnMeetTheTeam(object sender, EventArgs e, string shoplink) {
			if (!string.IsNullOrEmpty(shoplink)) {
				await Launcher.OpenAsync(shoplink);
			}
			else {
				await Navigation.PushAsync(new MeetTheTeamPage(ViewModel.Base));
			}
		}

		/// <summary>
		/// The social tile opens its popup through PopupNavigation, like the salon tile, instead of
		/// pushing a page.
		/// </summary>
		private async void OnSocialClicked(object sender, EventArgs e) {
			await PopupNavigation.Instance.PushAsync(new PopUps.SocialPopUp(ViewModel.Base));
		}
	}
}
