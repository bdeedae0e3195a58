/*
 * Shows a bottom sheet with one row of yes and no checkboxes for each question in the list it is
 * given, and reports through Answered whether the user's picks all match the expected answers. The
 * constructor builds the whole layout and wires each row's two checkboxes so that they act as a
 * pair. Each checkbox change marks its question answered and calls SetSubmitButton, which relabels
 * the single bottom button from cancel to submit once no question is left unanswered. The button's
 * click handler reads that label to choose between closing silently and closing with a result
 * through Close.
 */
using MiriVan.Controls;
using MiriVan.Models;
using static MiriVan.Services.Constants;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MiriVan.Views.PopUps
{
    public class QuestionsPopUp : PopupPage
    {
        /// <summary>
        /// Raised only from a submit, with a null sender and true when every question's UserAnswer
        /// equals its Answer; a cancel closes without raising it.
        /// </summary>
        public EventHandler<bool> Answered;
        List<APIQuestion> Questions;
        /// <summary>
        /// One button serves as both cancel and submit, and its Text is the only state its click
        /// handler checks.
        /// </summary>
        PancakeButton SubmitButton;

        public QuestionsPopUp(List<APIQuestion> questions)
        {
            this.Questions = questions;
            // Keeps taps on the dimmed background from reaching the page beneath the popup.
            this.BackgroundInputTransparent = false;

            MoveAnimation moveAnimation = new MoveAnimation
            {
                DurationIn = 500,
                DurationOut = 350,
                HasBackgroundAnimation = true,
                EasingIn = Easing.SinIn,
                EasingOut = Easing.SinOut,
                PositionIn = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom,
                PositionOut = Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom
            };
            this.Animation = moveAnimation;

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition() { Height = GridLength.Star },
                    new RowDefinition() { Height = GridLength.Auto },
                }
            };

            string title = "Please answer the question";
            // With one question the title stays singular; with three it becomes "Please answer the
            // questions". An empty list also gets the singular title.
            if (Questions.Count > 1)
            {
                title += "s";
            }
            grid.Children.Add(new PageTitle { Text = title });

            var mainGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(20, 0),
                ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = GridLength.Star },
                        new ColumnDefinition{ Width = GridLength.Auto },
                        new ColumnDefinition{ Width = GridLength.Auto },
                    },
                RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto }
                    },
            };

            mainGrid.Children.Add(new Label { Text = "NO", HorizontalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnBackground }, 1, 0);
           mainGrid.Children.Add(new Label { Text = "YES", HorizontalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnBackground }, 2, 0);

            

            // Counting starts at 1 because row 0 holds the NO and YES headers, so question i-1 is
            // placed in grid row i.
            for (int i = 1; i <= questions.Count; i++)
            {
                var question = Questions[i-1];
                // Every question starts unanswered, so the button reads cancel until each row has
                // been touched. With an empty list SetSubmitButton never runs and the button stays
                // cancel.
                question.NotAnswered = true;
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mainGrid.Children.Add(new Label { Text = question.Question, VerticalTextAlignment = TextAlignment.Center, TextColor = AppConstants.GetColors().TextOnBackground }, 0, i);
                CheckBox noBox = new CheckBox { Color = AppConstants.GetColors().TextOnBackground, IsChecked = false, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };

                CheckBox yesBox = new CheckBox { Color = AppConstants.GetColors().TextOnBackground, IsChecked = false, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                // Unchecking one box checks the other, so after the first tap a row always has
                // exactly one box checked. Unchecking yes, for example, checks no, whose handler
                // then clears yes and sets UserAnswer to false.
                noBox.CheckedChanged += (s,e) =>
                {
                    question.NotAnswered = false;
                    SetSubmitButton();
                    if (e.Value)
                    {
                        yesBox.IsChecked = false;
                        question.UserAnswer = false;
                    }
                    else
                    {
                        yesBox.IsChecked = true;
                    }
                };
                // Mirrors the no box: checking yes clears no and records true, while unchecking
                // yes checks no, and no's handler records false.
                yesBox.CheckedChanged += (s, e) =>
                {
                    question.NotAnswered = false;
                    SetSubmitButton();
                    if (e.Value)
                    {
                        noBox.IsChecked = false;
                        question.UserAnswer = true;
                    }
                    else
                    {
                        noBox.IsChecked = true;
                    }
                };

                mainGrid.Children.Add(noBox, 1, i);
                mainGrid.Children.Add(yesBox, 2, i);
            }

            grid.Children.Add(new SafeScrollView { Content = mainGrid }, 0, 1);

            SubmitButton = new PancakeButton { Padding = new Thickness(12), HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0, ContentColor = AppConstants.GetColors().TextOnButton, BackgroundColor = AppConstants.GetColors().Button, CornerRadius = new CornerRadius(5), ShadowType = PancakeButton.PanckakeButtonShadowType.None, IsBGButton = false, Margin = new Thickness(20), Text = "cancel"};
            SubmitButton.Clicked += (s, e) =>
            {
                // The label set by SetSubmitButton decides the action; when it reads "submit", all
                // questions have been answered.
                if(SubmitButton.Text.ToLower() == "submit")
                {
                    // Stops at the first mismatch, since a single wrong answer makes the result
                    // false.
                    bool correctAnswers = true;
                    foreach(var question in Questions)
                    {
                        if(question.UserAnswer != question.Answer)
                        {
                            correctAnswers = false;
                            break;
                        }
                    }
                    Close(hasResponse: true, response: correctAnswers);
                }
                else
                {
                    Close();
                }
            };

            grid.Children.Add(SubmitButton, 0, 2);

            var mainLayout = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 300, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = AppConstants.GetColors().Background,
                CornerRadius = new CornerRadius(5),
                Content = grid
            };

            Content = mainLayout;
        }

        void Close(bool hasResponse = false, bool response = false)
        {
            // Pops every open popup, not only this one, before reporting the result.
            PopupNavigation.Instance.PopAllAsync();

            if (hasResponse)
                Answered?.Invoke(null, response);
        }

        void SetSubmitButton()
        {
            // NotAnswered is only ever cleared, never set again, so once every question is
            // answered the label stays on submit.
            bool allAnswered = true;
            foreach(var item in Questions)
            {
                if(item.NotAnswered)
                {
                    allAnswered = false;
                    break;
                }
            }

            if (allAnswered)
                SubmitButton.Text = "submit";
            else
                SubmitButton.Text = "cancel";
        }
    }
}
