/*
 * Defines a WPF-facing view bound to a view model that can be swapped. It has events for view
 * model changes and for completed setup and teardown. It carries startup placement and sizing, a
 * resize mode, a modal flag and a thumbnail brush with a call to update it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public interface IView
	{
		IViewModel ViewModel { get; set; }

		event EventHandler ViewModelChanged;

		event EventHandler SetupDone;

		event EventHandler TeardownDone;

		bool IsModal { get; set; }

		WindowStartupLocation WindowStartupLocation { get; set; }

		Point Location { get; set; }

		ResizeMode ResizeMode { get; set; }

		double StartupWidth { get; set; }

		double StartupHeight { get; set; }

		Brush Thumbnail { get; }

		/// <summary>
		/// EditorBrowsable Never only hides these members from IntelliSense; they can still be
		/// called through the interface.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void UpdateThumbnail();

		[EditorBrowsable(EditorBrowsableState.Never)]
		bool DisplayChildren { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		bool DisplayContent { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		void Attach();

		[EditorBrowsable(EditorBrowsableState.Never)]
		void Detach();

	}
}
