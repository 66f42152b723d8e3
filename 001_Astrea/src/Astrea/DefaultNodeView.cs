/*
 * Text-only node visual; SetData(string) overloads, rather than overrides, the base SetData.
 */
using UnityEngine;



using TMPro;



namespace Astrea

{

    public class DefaultNodeView : BaseNodeView

    {

        [SerializeField] protected TMP_Text m_text;

        

        public void SetData(string text)

        {

            m_text.text = text;

        }

    }

}
