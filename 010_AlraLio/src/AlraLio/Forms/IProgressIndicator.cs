using System;

namespace AlraLio.Forms
{
	/// <summary>
	/// Progress is meant to stay between Min and Max, and each Tick adds Step. For example, Min 0,
	/// Max 100 and Step 10 fill the bar after ten Ticks.
	/// </summary>
	public interface IProgressIndicator
	{
		#region Events

		event EventHandler CancelRequestedEvent;

		#endregion Events

		#region Properties

		/// <summary>
		/// Indique si l'infobulle prennant en charge la progression peut être annulé.
		/// </summary>
		bool IsCancelable { get; set; }

		/// <summary>
		/// Définit ou retourne le text descriptif de l'infobulle prennant en charge la progression.
		/// </summary>
		string LoadingText { get; set; }

		/// <summary>
		/// Définit ou retourne la vectuer de progression, c'est à dire le rapport
		/// entre le minimum et le maximum des valeurs que peuvent prendre la progression.
		/// </summary>
		int Progress { get; set; }

		/// <summary>
		/// Définit ou retourne la valeur minimale que peut prendre la progression.
		/// </summary>
		int Min { get; set; }

		/// <summary>
		/// Définit ou retourne la valeur maximale que peut prendre la progression.
		/// </summary>
		int Max { get; set; }

		/// <summary>
		/// Définit ou retourne le pas de l'infobulle prennant en charge la progression.
		/// </summary>
		int Step { get; set; }

		/// <summary>
		/// Indique si la fenêtre de l'infobulle prennant en charge la progression est visible ou pas.
		/// </summary>
		bool WindowVisible { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Ajoute un step de progression.
		/// </summary>
		void Tick();

		/// <summary>
		/// Affiche la fenêtre de l'infobulle prennant en charge la progression.
		/// </summary>
		void ShowWindow();

		/// <summary>
		/// Masque la fenêtre de l'infobulle prennant en charge la progression.
		/// </summary>
		void HideWindow();

		/// <summary>
		/// Effectue la résautation de la valeur de progression actuelle.
		/// </summary>
		void Indeterminate(bool clearText = true);

		#endregion Methods
	}
}
