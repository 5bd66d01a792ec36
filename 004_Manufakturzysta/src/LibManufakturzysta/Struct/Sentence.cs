/*
 * Pairs a sentence's token list with an arbitrary attached object; the parameterless form starts
 * with an empty list and a null object.
 */
using System;
using System.Collections.Generic;

namespace LibManufakturzysta.Struct
{
    public class Sentence
    {
        private List<Token> tokens = new List<Token>();
        private object obj = null;

        public List<Token> Tokens
        {
            get { return tokens; }
        }

        public object Object
        {
            get { return obj; }
        }



        public Sentence()
        {
            this.tokens = new List<Token>();
            obj = null;
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show in Tokens.
        /// </summary>
        public Sentence(List<Token> tokens, object obj)
        {
            this.tokens = tokens;
            this.obj = obj;
        }


    }
}
