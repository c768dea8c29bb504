/*
 * Defines event argument types that each carry one payload from the code raising the event to its
 * handlers: a main page view key, a popup target, a popup target with validation messages, image
 * URIs, an auto-test view state or a GPS position.
 */
using System;
using System.Collections.Generic;
using ZennoLia;

namespace rCloud.Common
{
    public class MainPageViewEventArgs : EventArgs
    {
        public string NewMainPageView { get; set; }

        public MainPageViewEventArgs(string view)
        {
            NewMainPageView = view;
        }
    }

    public class PopupEventArgs : EventArgs
    {
        public PopupEventArgsTarget Target { get; set; }

        public PopupEventArgs(PopupEventArgsTarget target)
        {
            Target = target;
        }
    }

    public class ValidationErrorsPopupEventArgs : EventArgs
    {
        /// <summary>
        /// Private setters fix these values after construction, unlike the other types here, whose
        /// payloads a handler can overwrite.
        /// </summary>
        public List<string> ValidationErrors { get; private set; }

        public PopupEventArgsTarget Target { get; private set; }

        public ValidationErrorsPopupEventArgs(PopupEventArgsTarget target, List<string> validationErrors)
        {
            Target = target;
            // The list reference is stored, so any later change the caller makes to the list shows
            // through.
            ValidationErrors = validationErrors;
        }
    }

    public class ImagesLoadedEventArgs : EventArgs
    {
        public IList<string> ImageUris { get; set; }

        public ImagesLoadedEventArgs(IList<string> imageUris)
        {
            ImageUris = imageUris;
        }
    }

    public class AutoTestViewStateEventArgs : EventArgs
    {
        public AutoTestViewState AutoTestViewState { get; set; }

        public AutoTestViewStateEventArgs(AutoTestViewState autoTestViewState)
        {
            AutoTestViewState = autoTestViewState;
        }
    }

    public class GpsLocationEventArgs : EventArgs
    {
        public IGeoPosition Position { get; set; }
        public GpsLocationEventArgs(IGeoPosition position)
        {
            Position = position;
        }
    }
}
