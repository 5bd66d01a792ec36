namespace AnnotatorTool.AnnotatorStatus
{
    /// <summary>
    /// Status anotatora.
    /// </summary>
    public enum AnnotatorStatuses
    {
        /// <summary>
        /// Wybór zaznaczanej anotacji.
        /// </summary>
        Selection,
        /// <summary>
        /// Przenoszenie, modyfikowanie lub zaznaczanie istniejącej anotacji.
        /// </summary>
        Manipulation,
        /// <summary>
        /// Tworzenie odwołania.
        /// </summary>
        ReferenceCreation
    };
}
