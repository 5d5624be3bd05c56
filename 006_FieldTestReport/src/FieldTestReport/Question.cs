namespace FieldTestReport
{
	/// <summary>
	/// A question to be included in a field report
	/// </summary>
	public class Question
	{
		#region member fields

    // Contains the question itself
		private string m_questionText;

    // If true then the answer to the question is Yes
		private bool m_answerYes;
    #endregion

		#region constructors
    
    /// <summary>
    /// Constructor to build a question with a question Text.
    /// </summary>
    /// <param name="questionText">Text of the question</param>
    public Question(string questionText)
		{
			// The answer starts as No, so a question that is never put to the operator reports
			// "(No)".
			m_questionText = questionText;
			m_answerYes = false;
    }
    #endregion

		#region member methodes

		#region accessor methodes
		/// <summary>
		/// The text describing the question
		/// </summary>
		public string QuestionText
		{
			get { return m_questionText; }
			set { m_questionText = value; }
		}

    /// <summary>
    /// Answer Yes or No. Yes is True and No is False
    /// </summary>
    public bool AnswerYes
		{
			get { return m_answerYes; }
			set { m_answerYes = value; }
		}
    #endregion

    /// <summary>
		/// Returns a string representation of the object
		/// </summary>
		/// <returns>A string with a question and an answer</returns>
		public override string ToString()
		{
			// Format the answer as Yes or NO
			string answerYesNo = "No";
			if (m_answerYes)
				answerYesNo = "Yes";

			// Output form: the question text followed by "(Yes)" or "(No)", e.g. "Communication
			// cable verified OK? (Yes)".
			return string.Format("{0} ({1})", m_questionText, answerYesNo);
		}
	}

	#endregion
}
